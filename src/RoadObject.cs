/*
 * Attaches an optional zombie to a road object and drives it. The zombie exists only when type is
 * not none; it gets its Update and LateUpdate from here, is told once when the car comes within
 * spotDistance, and is hit when a vehicle enters the trigger. Deactivate marks the object as dying
 * at once, which stops its updates and hits, and hides it either at once or after a delay.
 */
using UnityEngine;
using System.Collections;

public class RoadObject : MonoBehaviour
{
	public enum eType
	{
		none,
		zombie_normal,
		zombie_striker,
		zombie_spitter,
		zombie_pyro,
		zombie_jumper,
		zombie_patientzero,
	}

	public eType type;
	public Zombie zombie;
	public bool canLiveBehind;
	public float spotDistance = 50;

	private bool spotted;
	private bool dying;

	/// <summary>
	/// Counts as dead when dying, inactive in the hierarchy or out of health.
	/// </summary>
	public bool IsAlive { get { return zombie != null && !dying && gameObject.activeInHierarchy && zombie.Health() > 0; } }

	void Awake()
	{
		if(type != eType.none)
			zombie = new Zombie(this);
	}

	// Called by the road generator when its segment spawns.
	public void Activate()
	{
		// Resets both flags so a reused object can be spotted and hit again.
		spotted = false;
		dying = false;
		ActivateCollider();
		if(zombie != null) zombie.Activate();
	}

	void Update()
	{
		// No updates while the game mode has no state set.
		if(zombie == null || dying || Gamelogic.GameMode().State == GameMode.eState.none) return;
		// The gap is not absolute, so an object already behind the car has a negative gap and is
		// also spotted.
		if(!spotted && transform.position.z - Gamelogic.GameMode().vehicle.Position.z < spotDistance)
		{
			spotted = true;
			zombie.OnSpotted();
		}
		zombie.Update();
	}

	void LateUpdate()
	{
		if(zombie != null) zombie.LateUpdate();
	}

	void OnTriggerEnter(Collider c)
	{
		if(zombie != null && !dying && c.GetComponent<Vehicle>() != null)
		{
			Debug.Log("Zombie killed by car: " + type);
			zombie.OnHit();
		}
	}

	public void ActivateCollider()
	{
		// collider is Unity's legacy shortcut to the attached Collider.
		if(collider != null) collider.enabled = true;
	}

	public void DeactivateCollider()
	{
		if(collider != null) collider.enabled = false;
	}

	public void Deactivate()
	{
		dying = true;
		if(zombie != null) zombie.Deactivate();
		gameObject.SetActive(false);
	}

	public void Deactivate(float delay)
	{
		dying = true;
		// dying is set before the wait, so during the delay the object neither updates nor takes
		// hits.
		StartCoroutine(DeactivateLater(delay));
	}

	IEnumerator DeactivateLater(float delay)
	{
		yield return new WaitForSeconds(delay);
		Deactivate();
	}
}
