/*
 * Keeps a fixed pool of 10 blood decals created in Awake and parked far behind at z -10000. Add
 * moves the first decal whose z is behind the main camera to the new spot. When none is behind,
 * the splash is dropped. Instance points at the most recently awakened copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieBloodRoadSplash : MonoBehaviour
{
	public static ZombieBloodRoadSplash Instance;
	
	private List<Transform> bloods = new List<Transform>();
	
	public Transform pBlood;
	
	private int frames = 0;
	
	void Awake()
	{
		Instance = this;
		
		// Create pdecals
		for(int i=0; i<10; ++i)
		{
			Transform tr = (Transform)Instantiate(pBlood);
			tr.parent = this.transform;
			tr.position = Vector3.back*10000;
			bloods.Add(tr);
		}
	}
	
	public void Add(Vector3 pos, float rot)
	{
        if (CGame.Instance.player.IsBloodEnabled == false)
        {
            return;
        }

		if(Camera.main == null)
		{
			return;
		}
		
		float camPosZ = Camera.main.transform.position.z;
		for(int i=0; i<bloods.Count; ++i)
		{
			// A decal behind the camera is out of view, so it can be reused; at Awake all of them
			// qualify.
			if(bloods[i].position.z < camPosZ)
			{
				bloods[i].position = pos;
				// The 90-degree pitch lays the decal flat on the road, and the yaw follows the
				// angle Zombie computed.
				bloods[i].rotation = Quaternion.Euler(90, 90 + rot, 0);
				break;
			}
		}
	}
}
