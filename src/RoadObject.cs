using UnityEngine;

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

	public void ActivateCollider()
	{
	}

	public void DeactivateCollider()
	{
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void Deactivate(float delay)
	{
		Deactivate();
	}
}
