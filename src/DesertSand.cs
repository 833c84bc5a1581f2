/*
 * Keeps the object at height 5 under the main camera and scrolls its texture diagonally at a speed
 * that drifts randomly between 0.01 and 0.15.
 */
using UnityEngine;

public class DesertSand : MonoBehaviour {

	Transform tr;
	Vector3 cp;
	float speed = 0.05f;

	void Awake ()
	{
		tr = transform;
	}

	void Update () {
		speed += Time.deltaTime * Random.Range(-0.1f, 0.1f);
		speed = Mathf.Clamp(speed, 0.01f, 0.15f);
		renderer.material.mainTextureOffset += Vector2.one * Time.deltaTime * speed;
		cp = Camera.main.transform.position;
		cp.y = 5;
		tr.position = cp;
	}
}
