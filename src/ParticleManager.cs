using UnityEngine;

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

	void Awake()
	{
		Instance = this;
	}

	public void MakeParticle(eParticleType type, Vector3 pos, float scale)
	{
		MakeParticle(type, pos, Quaternion.identity, 1, scale);
	}

	public void MakeParticle(eParticleType type, Vector3 pos, Quaternion rot, int count, float speed)
	{
	}
}
