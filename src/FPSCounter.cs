/*
 * Shows the frame rate on a button that toggles the gui camera, for example 15 frames in 0.25
 * seconds showing 60.0.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

	private float time = 0;
	private int count = 0;
	private float fps = 0;
	private float updateTime = 0.25f;
	public Camera gui;

	void Start ()
	{
	}

	void Update ()
	{
		time += Time.deltaTime;
		count++;
		if(time >= updateTime) {
			fps = count / time;
			time = 0f;
			count = 0;
		}
	}

	void OnGUI ()
	{
		if (GUILayout.Button (fps.ToString("0.0")))
			gui.enabled = !gui.enabled;
	}
}
