/*
 * Spawns one-off particle effects: the type indexes the prefab list, and the copy emits the given
 * count and is destroyed after lifeTime seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour
{
	public enum eParticleType
	{
		Blood01,
		Smoke01,
		fxGroundExplosion,
		fxBloodDecal,
		fxBloodImpactShot,
		fxGhostImpactShot,
		fxBloodImpact,
	}

	public static ParticleManager Instance;

	// One prefab per eParticleType, in its order.
	public List<ParticleSystem> p_particles = new List<ParticleSystem>();
	public float lifeTime = 2;

	void Awake()
	{
		// Each new instance replaces the static reference, so the latest one wins.
		Instance = this;
	}

	public void MakeParticle(eParticleType type, Vector3 pos, float scale)
	{
		// The short form emits one particle with no rotation and passes scale on as the speed
		// argument.
		MakeParticle(type, pos, Quaternion.identity, 1, scale);
	}

	public void MakeParticle(eParticleType type, Vector3 pos, Quaternion rot, int count, float speed)
	{
		ParticleSystem ps = Instantiate(p_particles[(int)type], pos, rot) as ParticleSystem;
		ps.Emit(count);
		Destroy(ps.gameObject, lifeTime);
	}
}
