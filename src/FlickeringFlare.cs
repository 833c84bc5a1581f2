/*
 * Toggles the renderer at random intervals of 0.03 to under 0.6 seconds and, when a lens flare
 * exists, sets it to its original brightness while visible and to zero while hidden.
 */
using UnityEngine;

public class FlickeringFlare : MonoBehaviour
{
	float t = 0;
	
	LensFlare flare;
	float flareBrightness;
	
	void Start ()
	{
		flare = GetComponent<LensFlare> ();
		if (flare != null) {
			flareBrightness = flare.brightness;
		}
	}
	
	void Update ()
	{
		t -= Time.deltaTime;
		if (t <= 0) {
			t = Random.Range (0.03f, Random.Range (0.1f, 0.6f));
			renderer.enabled = !renderer.enabled;
			if (flare != null) {
				flare.brightness = renderer.enabled ? flareBrightness : 0;
			}
		}
	}
}
