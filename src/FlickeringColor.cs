/*
 * Flickers the material between its starting color and black, toggling after random intervals of
 * 0.03 to under 0.6 seconds, beginning on the first frame.
 */
using UnityEngine;

public class FlickeringColor : MonoBehaviour
{
	float t = 0;
	Color c;
	bool isVisible = true;

	void Start ()
	{
		c = renderer.material.color;
	}
	
	void Update ()
	{
		t -= Time.deltaTime;
		if (t <= 0) {
			t = Random.Range (0.03f, Random.Range (0.1f, 0.6f));
			isVisible = !isVisible;
			renderer.material.color = isVisible ? c : Color.black;
		}
	}
}
