/*
 * On any trigger contact, hides the mesh, spawns blood or smoke one unit up depending on the blood
 * setting, and plays a splat sound.
 */
using UnityEngine;

public class StartGameModeZombie : MonoBehaviour {
	public GameObject mesh;
	
	void OnTriggerEnter( Collider c )
    {
		mesh.SetActive(false);
		ParticleManager.Instance.MakeParticle( CGame.Instance.player.IsBloodEnabled? ParticleManager.eParticleType.Blood01 : ParticleManager.eParticleType.Smoke01, transform.position + Vector3.up, Quaternion.identity, 1,Random.Range(5f,15f));
		SoundManager.Instance.PlayRandomBloodSplat(transform);
    }
}
