/*
 * Blinks a lens flare, or the renderer when isFlare is false, on a fixed on/off cycle while scene
 * 0 or 1 is loaded; in other scenes it turns the flare off and disables itself.
 */
using UnityEngine;

public class FlashLight : MonoBehaviour {

	public float onTime = 1f;
	public float offTime = 1f;
	public float startDelay = 0;
	public bool isFlare = true;
	bool isON = false;
	float elapsed = 0f;
	
	private LensFlare flare;

	void Start ()
	{
		// Starting below zero delays the first switch-on until startDelay plus offTime have
		// passed.
		elapsed = -startDelay;
		flare = GetComponent<LensFlare>();
	}

	void Update ()
	{
		if (Application.loadedLevel == 1 || Application.loadedLevel == 0)
		{
			elapsed += Time.deltaTime;
			if (isON && elapsed > onTime) 
			{
				elapsed -= onTime;
				isON = false;
				if (isFlare)
					flare.enabled = false;
				else
					renderer.enabled = false;
			}
			if (!isON && elapsed > offTime)
			{
				elapsed -= offTime;
				isON = true;
				if (isFlare)
					flare.enabled = true;
				else
					renderer.enabled = true;
			}
		}
		else
		{
			if (flare != null)
				flare.enabled = false;
			this.enabled = false;
		}
	}
}
