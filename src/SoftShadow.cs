/*
 * Keeps a flat shadow under its parent object by copying the parent's x, z and yaw and laying
 * itself flat at a fixed height. How often it refreshes depends on priority: a visible shadow
 * tracks every few frames based on its distance from the camera, low and high refresh about once a
 * second, and none, or becoming invisible, stops updates.
 */
using UnityEngine;

public class SoftShadow : MonoBehaviour {
	private Transform par;
	private Transform tr;
	private Rigidbody rb;

	/// <summary>
	/// Set once in Awake; only its x and z are used when placing the shadow.
	/// </summary>
	private Vector3 relPos;
	private Vector3 parPos;
	private Vector3 lastParPos;
	private Vector3 parRot;
	private Vector3 lastParRot;
	private Transform camTr;
	
	private float lowPriTime;
	
	private int frameCount;
	
	public enum ePriority {
		none = 0,
		low = 1,
		high = 2,
		realtime = 3,
	}
	public ePriority priority = ePriority.high;
	
	public bool calcRotate = true;
	
	void Awake()
	{		
		par = transform.parent;
		tr = transform;
		rb = par.rigidbody;
		
		relPos = tr.localPosition;
	}
	
	private Transform GetCameraTransform()
	{
		if(Camera.main != null)
			return Camera.main.transform;
		else if(PopupLayer.mainCamera != null)
			return PopupLayer.mainCamera.transform;
		else if(MenuLayer.mainCamera != null)
			return MenuLayer.mainCamera.transform;
		
		return null; 
	}
	
	void Start ()
	{
		parPos = par.position;
		// A parent above -0.5 puts the shadow at height 0.08; a lower one sends it to -10000, out
		// of sight.
		tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000, parPos.z + relPos.z);
		if(calcRotate)
			tr.rotation = Quaternion.Euler(90, par.rotation.eulerAngles.y, 0);
		
		if(rb == null)
			priority = ePriority.none;
		
		camTr = GetCameraTransform();
	}
	
	void LateUpdate ()
	{
		switch(priority)
		{
		case ePriority.low:
			lowPriTime += Time.deltaTime;
			// Low priority waits over a second and then also needs a speed above about 3.16, since
			// the squared speed must exceed 10.
			if(lowPriTime > 1 && rb != null && !rb.IsSleeping())
			{
				var sqrVel = rb.velocity.sqrMagnitude;
				if(sqrVel > 10f)
				{
					lowPriTime = 0;
					
					parPos = par.position;
					tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000, parPos.z + relPos.z);
					tr.rotation = Quaternion.Euler(90, par.rotation.eulerAngles.y, 0);
				}
			}
			break;
		case ePriority.high:
			lowPriTime += Time.deltaTime;
			if(lowPriTime > 1)
			{
				lowPriTime = 0;
				
				parPos = par.position;
				tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000, parPos.z + relPos.z);
				tr.rotation = Quaternion.Euler(90, par.rotation.eulerAngles.y, 0);
			}
			break;
		case ePriority.realtime:
			parPos = par.position;
			var dist = parPos.z - camTr.position.z;
			// A parent 45 units ahead of the camera gives an offset of 3, so the shadow moves
			// every third frame; offsets of 1 or less update it each frame.
			var frameOffset = Mathf.RoundToInt(dist/15);
			if(++frameCount < frameOffset)
				return;
			
			frameCount = 0;
			
			tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000, parPos.z + relPos.z);
			tr.rotation = Quaternion.Euler(90, par.rotation.eulerAngles.y, 0);
			break;
		}
	}
	
	void OnBecameVisible()
	{
		priority = ePriority.realtime;
	}
	
	void OnBecameInvisible()
	{
		priority = ePriority.none;
	}
}
