/*
 * Keeps four fog layers at set fractions of the main camera's far clip distance and moves them
 * along z with the camera.
 */
using UnityEngine;

public class Fog : MonoBehaviour {
	
	public Transform[] layers;
	private Transform myTransform;
	private Transform camTransform;

	// Use this for initialization
	void Start () {
		float farClip = Camera.main.farClipPlane;
		layers[0].localPosition = new Vector3(
			layers[0].localPosition.x,
			layers[0].localPosition.y,
			farClip * 0.5f);
		// A far clip of 1000 gives depths of 500, 550, 800 and 950; every layer takes layer 0's x
		// and y.
		layers[1].localPosition = new Vector3(
			layers[0].localPosition.x,
			layers[0].localPosition.y,
			farClip * 0.55f);

		layers[2].localPosition = new Vector3(
			layers[1].localPosition.x,
			layers[1].localPosition.y,
			farClip * 0.8f);
		layers[3].localPosition = new Vector3(
			layers[2].localPosition.x,
			layers[2].localPosition.y,
			farClip * 0.95f);

		myTransform = transform;
		camTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		myTransform.position = new Vector3(0, 0, camTransform.position.z);
	}
}
