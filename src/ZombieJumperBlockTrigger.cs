/*
 * Trigger on a child of a jumper zombie that passes contacts with non-powerup objects to that
 * zombie.
 */
using UnityEngine;

public class ZombieJumperBlockTrigger : MonoBehaviour
{
	private Zombie zombie;
	
	void Start()
	{
		// Requires the parent to carry a RoadObject whose zombie is already set before Start runs.
		zombie = transform.parent.GetComponent<RoadObject>().zombie;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject != null && c.gameObject.tag.Contains("RoadObjectType_Powerup"))
			return;

		zombie.OnJumperCollidedWithRoadObject();
	}
}
