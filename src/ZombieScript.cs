/*
 * Drives the legacy Animation component of the zombie model; Zombie calls these methods as its
 * state changes. The jumped flag limits StartJump to one play per cycle until Jump or JumperIdle
 * clears it. SetHitAnim hides the model at death, and Zombie.Activate shows it again.
 */
using UnityEngine;

public class ZombieScript : MonoBehaviour 
{
	public Renderer shadow;
	
	public GameObject animatedZombie;
	public SkinnedMeshRenderer zombiMat1;
	
	private bool jumped = false;
	
	public void JumperIdle()
	{
		animatedZombie.animation.CrossFade("idle");
		// Slows the idle clip to a tenth of normal speed for waiting jumpers.
		animatedZombie.animation["idle"].speed = 0.1f;
		jumped = false;
	}
	
	public void Jump()
	{
		animatedZombie.animation.Play("car_jump");
		jumped = false;
	}
	
	public void StartJump()
	{
		if(!jumped)
		{
			animatedZombie.animation.Play("start_jump");
			jumped = true;
		}
	}
	
	public void CarHang()
	{
		animatedZombie.animation.CrossFade("car_hang");
		animatedZombie.animation["car_hang"].speed = 0.5f;
	}
	
	public void CarHangInstant()
	{
		animatedZombie.animation.Play("car_hang");
		animatedZombie.animation["car_hang"].speed = 0.5f;
	}
	
	public void CarPull()
	{
		animatedZombie.animation.CrossFade("car_pull");
		// Each pull uses a random speed, and 30% of pulls play the pull sound.
		animatedZombie.animation["car_pull"].speed = Random.Range(0.3f, 0.7f);
		if(Random.value < 0.3f) SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Jumper_Pull, false);
	}
	
	public void Attack()
	{
        animatedZombie.animation.Play("attack2");
	}
	
	public void Run()
	{
		animatedZombie.animation.Play("zombieRun");
	}
	
	public void Walk()
	{
		// Walk and Idle both choose "shamble" 30% of the time.
		animatedZombie.animation.Play(Random.value < 0.7f? "walk" : "shamble");
	}
	
	public void Idle()
	{
		animatedZombie.animation.Play(Random.value < 0.7f? "idle" : "shamble");
	}
	
	public void SetHitAnim()
	{
        animatedZombie.gameObject.SetActive(false);
	}
}
