/*
 * Spins the object 100 degrees per second about its up axis, starting from a random angle.
 */
using UnityEngine;

public class CoinRotateAnim : MonoBehaviour
{
	Transform tr;

	void Awake ()
	{
		tr = transform;
	}

	void Start ()
	{
		tr.Rotate (Vector3.up, Random.value*360);
	}

	void Update ()
	{
		tr.Rotate (Vector3.up, Time.deltaTime*100);
	}
}
