/*
 * Per-zombie behaviour for a pooled RoadObject, covering normal, striker, spitter, pyro, jumper
 * and patient-zero types. Activate resets per-life state when the object is reused. OnSpotted
 * starts movement, and Update and LateUpdate move the zombie each frame. OnShot handles gun or
 * burn damage, and OnHit handles a car impact; both report mission events, add kills and
 * deactivate the RoadObject. Jumpers run a small state machine: 0 waits beside the road, 1 flies
 * along a Hermite curve, 2 rides the car, and 3 is released. Deactivate tells the vehicle when a
 * riding jumper leaves.
 */
using UnityEngine;
using System;

public class Zombie
{
	private RoadObject roadObject;
	private ZombieScript visualScript;
	
	/// <summary>
	/// Zero means dead, and OnShot ignores any further damage once it is reached.
	/// </summary>
	private int health = 0;
	private int max_health = 0;
	
	/// <summary>
	/// Shared by strikers and pyros so that only one explosion happens per life, whether it comes
	/// from OnShot or OnHit. It is reset in Deactivate, not in Activate.
	/// </summary>
	private bool pyro_isExploded = false;
	
	private float striker_speed = 0;
	
	/// <summary>
	/// 0 on ground, 1 in the air, 2 attached to the car, 3 released and waiting for deactivation.
	/// </summary>
	private int jumper_state = 0;
	private Vector3 jumper_jumpFrom;
	private Vector3 jumper_VelFrom;
	private Vector3 jumper_VelTo;
	/// <summary>
	/// Offset added to the vehicle position without rotation. The sign of its x picks the side
	/// index (0 for negative, 1 otherwise) sent to the vehicle.
	/// </summary>
	private Vector3 jumper_vhcLocalPos;
	/// <summary>
	/// In state 1 this is the curve parameter from 0 to 1; in state 2 it counts seconds spent on
	/// the car.
	/// </summary>
	private float jumper_jump_t = 0;
	
    /// <summary>
    /// Set only for normal zombies in OnSpotted; zero means they stand still.
    /// </summary>
    private Vector3 runner_vel = Vector3.zero;
	
	public bool isStorming = false;
	
	private GameMode gameMode;
	private Transform tr;
	private Slicer slicer;
	
	private bool isBurning = false;
	/// <summary>
	/// Accumulates separately from health, and health itself only changes when the total becomes
	/// lethal.
	/// </summary>
	private float burnDamage = 0;
	
	private bool playedStrikerSound = false;
	private bool playedJumperSound = false;
	
	private float jumperAnimTime = 0;
	private Quaternion jumperRotation;
	
	/// <summary>
	/// visualScript and slicer are null when the RoadObject lacks those components; several calls
	/// below check for that and some do not.
	/// </summary>
	public Zombie(RoadObject ro)
	{
		gameMode = Gamelogic.GameMode();
		
		roadObject = ro;
		visualScript = roadObject.GetComponent<ZombieScript>();
		tr = roadObject.transform;
		slicer = roadObject.GetComponent<Slicer>();
	}
	
	/// <summary>
	/// Prepares a pooled object for a new life. Types without a case keep the previous max_health,
	/// which is 0 before the first set.
	/// </summary>
	public void Activate()
	{
		if(visualScript != null && visualScript.shadow != null)
		{
			visualScript.shadow.enabled = true;
		}
		if(visualScript != null)
		{
			visualScript.animatedZombie.gameObject.SetActive(true);
		}
		gameMode = Gamelogic.GameMode();
		switch(roadObject.type)
		{
			case RoadObject.eType.zombie_normal: max_health = 5; break;
			case RoadObject.eType.zombie_striker: 
				max_health = 5; 
				// Identity rotation makes the local Translate(Vector3.back) in Update move along
				// world -z.
				tr.rotation = Quaternion.identity;
				playedStrikerSound = false; 
				roadObject.ActivateCollider();
				break;
			case RoadObject.eType.zombie_spitter: max_health = 2; break;
			case RoadObject.eType.zombie_pyro: max_health = 7; break;
			case RoadObject.eType.zombie_jumper: 
				max_health = 4; 
				
				// Turns the jumper 30 degrees, with the sign taken from the side of the road its x
				// position is on.
				if(tr.position.x < 0)
                {
					tr.rotation = Quaternion.Euler(0, -30, 0);
				}
				else
				{
					tr.rotation = Quaternion.Euler(0, 30, 0);
				}
				
				if(visualScript != null) visualScript.JumperIdle();
			break;
			case RoadObject.eType.zombie_patientzero: max_health = 10;  break;
		}
		
		health = max_health;
		jumper_state = 0;
		jumper_jump_t = 0f;
		striker_speed = 0;
		isStorming = false;
		runner_vel = Vector3.zero;
		isBurning = false;
		burnDamage = 0;
		playedJumperSound = false;
	}
	
	/// <summary>
	/// Storming zombies ignore OnHit and skip OnSpotted's movement setup; they run from the moment
	/// this is called.
	/// </summary>
	public void SetAsStormingZombie()
	{
        roadObject.canLiveBehind = true;
		isStorming = true;
		visualScript.Run();
	}
	
	/// <summary>
	/// playedStrikerSound is set to true so that a dead striker cannot trigger the proximity sound
	/// before Activate clears it.
	/// </summary>
	public void Deactivate()
	{
		if(visualScript != null && visualScript.shadow != null)
		{
			visualScript.shadow.enabled = false;
		}
		
		pyro_isExploded = false;
		striker_speed = 0f;
		runner_vel = Vector3.zero;
		playedStrikerSound = true;
		// States 2 and 3 both hold a slot on the car, so the vehicle is told which side to free.
		// Only state 2 counts for the glance-off mission, because state 3 means the zombie was
		// already released by timeout or by the vehicle's death.
		if(jumper_state >= 2) gameMode.vehicle.OnZombieJumpedOff((jumper_vhcLocalPos.x < 0)? 0 : 1);
		if(jumper_state == 2) Missions.OnEvent(Missions.eMissionType.GlanceOffZombies, 1);
		jumper_state = 0;
		jumper_jump_t = 0f;
	}
	
	/// <summary>
	/// Computes the signed horizontal angle from the source toward the zombie, measured from world
	/// forward. Example: a direction of +x gives angle 90 with cross product y equal to -1, so val
	/// is -90 and the decal gets rotation +90.
	/// </summary>
	private void AddRoadBloodSplash(Vector3 source)
	{
		// Calc angle from source to tr
		Vector3 direction = tr.position - source;
		direction.y = 0;
		float angle = Vector3.Angle(direction, Vector3.forward);
		float val = angle*Mathf.Sign(Vector3.Cross(direction, Vector3.forward).y);
		
		if(ZombieBloodRoadSplash.Instance != null)
		{
			// The decal sits 8 units beyond the zombie on the side away from the source, and 0.1
			// above the road.
			ZombieBloodRoadSplash.Instance.Add(
				tr.position + Vector3.up*0.1f + direction.normalized*8, 
				-val);
		}
	}
	
	/// <summary>
	/// Health is clamped at zero, so health 5 hit for 7 becomes 0. Only the hit that crosses to
	/// zero runs the kill logic.
	/// </summary>
	public void OnShot(int dmg, Vector3 center)
	{
		if(health == 0)
		{
			return;
		}
		
		health = Mathf.Max(health - dmg, 0);
		
		if(health == 0)
		{
			switch(roadObject.type)
			{
				// Striker falls through to the pyro case, so both types explode once. The last
				// flag is false here and true in OnHit.
				case RoadObject.eType.zombie_striker:
				case RoadObject.eType.zombie_pyro: if(!pyro_isExploded)
				{
					pyro_isExploded = true;
					gameMode.OnExplosion(tr.position, 50, 10, false);
				}
				break;
			}
			
			Missions.OnEvent(Missions.eMissionType.KillZombie_AnyType, 1);
			Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_AnyType, 1);
			if(Gamelogic.Instance.gameMode.vehicle.Weapon != null)
				Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_Specific, (int)Gamelogic.Instance.gameMode.vehicle.Weapon.ID);
			
			if(roadObject.type == RoadObject.eType.zombie_striker)
			{
				ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, tr.position, 1f);
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Explosion, false);
			}
			else
			{
				if(CGame.Instance.player.IsBloodEnabled)
				{
					// Blood is on: 70% of kills leave a directional road splash and 30% leave a
					// decal at the body.
					if(UnityEngine.Random.value < 0.7f)
					{
						AddRoadBloodSplash(center);
					}
					else
					{
						ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxBloodDecal, tr.position, 5f);
					}
				}
				
				ParticleManager.Instance.MakeParticle(
					CGame.Instance.player.IsBloodEnabled? ParticleManager.eParticleType.fxBloodImpactShot : ParticleManager.eParticleType.fxGhostImpactShot, 
					tr.position + Vector3.up, 
					Quaternion.LookRotation(tr.position - center),
					1, UnityEngine.Random.Range(5f, 15f)
					);
					
				SoundManager.Instance.PlayRandomBloodSplat(tr);
				
			}
			
			gameMode.AddKill();
			gameMode.AddScore(100, GameMode.eScoreReason.zombie_killed);
			gameMode.AddScore(0, GameMode.eScoreReason.zombie_killed);
			
			gameMode.vehicle.addNitroAfterShootTarget();
			
			if(visualScript != null) visualScript.SetHitAnim();
			// Non-strikers lose their collider at once so the dying body takes no more collisions;
			// strikers call Deactivate with no argument.
			if(roadObject.type != RoadObject.eType.zombie_striker)
			{
				roadObject.DeactivateCollider();
				roadObject.Deactivate(2);
			}	
			else
			{
				roadObject.Deactivate();
			}
		}
	}
	
	/// <summary>
	/// Handles a car impact. It has no health check, so every call counts another kill and mission
	/// hit; only storming zombies are skipped. It adds no score, unlike OnShot.
	/// </summary>
	public void OnHit()
	{
		if(isStorming)
		{
			return;
		}
		
		if(visualScript != null) visualScript.SetHitAnim();
		switch(roadObject.type)
		{
			case RoadObject.eType.zombie_striker:
			case RoadObject.eType.zombie_pyro: if(!pyro_isExploded)
			{
				pyro_isExploded = true;
				gameMode.OnExplosion(tr.position, 50, 10, true);
			}
			break;
		}
		
		Missions.OnEvent(Missions.eMissionType.KillZombie_AnyType, 1);
		Missions.OnEvent(Missions.eMissionType.HitZombie, 1);
		
		// Counts hits made while the vehicle is no longer alive.
		if(!Gamelogic.Instance.gameMode.vehicle.GetAlive) Missions.OnEvent(Missions.eMissionType.HitZombiesAfterDie, 1);
		
		if(gameMode != null)
		{
			gameMode.AddKill();
		}
		
		if(roadObject.type != RoadObject.eType.zombie_striker)
		{
			roadObject.Deactivate(1.5f);
		}
		else
		{
			roadObject.Deactivate();
		}
			
		SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_CarHitZombie, roadObject.transform, 0.5f, 1.0f, false);
		SoundManager.Instance.PlayRandomBloodSplat(roadObject.transform);
	}
	
	/// <summary>
	/// The jumper orientation reset runs even for storming zombies, before the early return.
	/// </summary>
	public void OnSpotted()
	{
		if(roadObject.type == RoadObject.eType.zombie_jumper)
		{
			max_health = 4; 
				
			if(tr.position.x < 0)
			{
				tr.rotation = Quaternion.Euler(0, -30, 0);
			}
			else
			{
				tr.rotation = Quaternion.Euler(0, 30, 0);
			}
			
			if(visualScript != null) visualScript.JumperIdle();
		}
		
		if(isStorming)
		{
			return;
		}
		
		if(roadObject.type == RoadObject.eType.zombie_striker)
		{
			striker_speed = 50f;
		}
		
		if(roadObject.type == RoadObject.eType.zombie_normal)
		{
			// Normal zombies: 50% idle in place, 40% walk in a random horizontal direction, and
			// 10% run roughly along the road.
			float rnd = UnityEngine.Random.value;
			if(rnd < 0.5f)
			{
				visualScript.Idle();
			}
			else if(rnd < 0.9f)
			{
				visualScript.Walk();
				
				float speed = UnityEngine.Random.Range(0.5f, 2);
				var insideUnitCircle = UnityEngine.Random.insideUnitCircle;
				// insideUnitCircle has length below 1, so walking speed stays under 2. Update only
				// moves a zombie whose sqrMagnitude is above 0.2, which is about 0.447 units per
				// second, so the slowest walkers stand still.
				runner_vel = new Vector3(insideUnitCircle.x, 0, insideUnitCircle.y) * speed;
			}
			else
			{
				visualScript.Run();
				
				// Runs go forward or backward along z, turned by up to 10 degrees either way.
				float speed = UnityEngine.Random.Range(8f, 12f);
				Vector3 direction = (UnityEngine.Random.value < 0.5f? Vector3.back : Vector3.forward);
				Quaternion rot = Quaternion.Euler(0, UnityEngine.Random.Range(-10f, 10f), 0);
				
				runner_vel = (rot*direction) * speed;
			}	
		}
	}
	
	/// <summary>
	/// Only raises the flag; the damage builds up in Update.
	/// </summary>
	public void Burn()
	{
		isBurning = true;
	}
	
	public void Update()
	{
        if (gameMode == null || gameMode.vehicle == null)
            return;
		
		var vehiclePos = gameMode.vehicle.Position;
		
        if (isBurning)
        {
            // With health 5, the zombie dies on the frame burnDamage reaches 5. OnShot then gets
            // the full remaining health, with the vehicle as the source of the blood direction.
            burnDamage += Weapon.FLAMETHROWER_BURN_DAMAGE_PER_SEC * Time.deltaTime;
            if (health - burnDamage <= 0)
            {
                isBurning = false;
                OnShot(health, vehiclePos);
            }
        }

		switch(roadObject.type)
		{
			case RoadObject.eType.zombie_normal: 
                if (runner_vel.sqrMagnitude > 0.2f)
                {
                    tr.Translate(runner_vel * Time.deltaTime, Space.World);
                    tr.rotation = Quaternion.LookRotation(runner_vel);
                }
            break;
			case RoadObject.eType.zombie_striker: 
				// Speed stays 0 until OnSpotted sets it to 50. Resetting the rotation each frame
				// keeps the local back direction equal to world -z.
				tr.Translate(Vector3.back*striker_speed*Time.deltaTime); 
				tr.rotation = Quaternion.identity;
			
				if(!playedStrikerSound)
				{
					// The warning sound plays once, the first frame the striker is within 100
					// units of the vehicle along z.
					if(Mathf.Abs(gameMode.vehicle.transform.position.z-tr.position.z) < 100)
					{
						SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_ZombieStiker, roadObject.transform, 1.0f, 1.0f, false);
						playedStrikerSound = true;
					}
				}
			break;
			case RoadObject.eType.zombie_jumper: 
				// After the vehicle dies, no jumper movement runs. A riding zombie moves to state
				// 3, so neither this block nor the 15-second timeout repeats for it.
				if(!gameMode.vehicle.GetAlive)
				{
					if(jumper_state != 3)
					{
						// Only a zombie on the car falls off it; one idle or mid-jump was never in
						// the car's count.
						if(jumper_state == 2) jumper_state = 3;
						
						if(slicer != null)
						{
							slicer.SetHit();
						}
						
						roadObject.Deactivate(1.0f);
					}
					return;
				}
			
				// In state 3 no case matches, and the zombie only waits for its deactivation.
				switch(jumper_state)
				{
					case 0:
						// The operator && binds tighter than ||, so each test is (near and not
						// ahead) or (far to the side and within range on z). The looser test plays
						// the anticipation animation, which StartJump plays only once per cycle.
						if((Vector3.Distance(tr.position, vehiclePos) < 16 && tr.position.z < vehiclePos.z + 1) ||
							Mathf.Abs(tr.position.x - vehiclePos.x) > 5 && tr.position.z < vehiclePos.z+20)
						{
							visualScript.StartJump();
						}
						// The jump fires within 5 units while behind the vehicle on z, or at 5 or
						// more units to the side within 10 ahead.
						if((Vector3.Distance(tr.position, vehiclePos) < 5 && tr.position.z < vehiclePos.z) ||
							Mathf.Abs(tr.position.x - vehiclePos.x) >= 5 && tr.position.z < vehiclePos.z+10)
						{
							visualScript.Jump();
							
							roadObject.DeactivateCollider();
							jumper_state = 1;
							jumper_jumpFrom = tr.position;
							// Hermite tangents: an upward start of 2 to 5 and a
							// flat-to-slightly-downward end give the hop its arc.
							jumper_VelFrom = new Vector3(0, UnityEngine.Random.Range(2f, 5f), 0);
							jumper_VelTo = new Vector3(0, UnityEngine.Random.Range(0f, -1f), 0);
							
							var vphys = gameMode.vehicle.vPhysics;
							// The side is chosen by x. A GetZombiesOnCar result of 0 or 1 picks
							// that slot; any other value returns to state 0.
							if(tr.position.x < vehiclePos.x)
							{
								int condition = vphys.GetZombiesOnCar(0);
								
								if(condition == 0) jumper_vhcLocalPos = vphys.GetZombieJumpPosition_Left(0);
								else if(condition == 1) jumper_vhcLocalPos = vphys.GetZombieJumpPosition_Left(1);
								else
								{
									// ZOMBIE CANCELS TARGET, EITHER BECAUSE NO ROOM OR NULL POS
									jumper_state = 0;
									break;
								}
								
								tr.rotation = Quaternion.Euler(0, -90, 0);
							}
							else
							{
								int condition = vphys.GetZombiesOnCar(1);
								
								if(condition == 0) jumper_vhcLocalPos = vphys.GetZombieJumpPosition_Right(0);
								else if(condition == 1) jumper_vhcLocalPos = vphys.GetZombieJumpPosition_Right(1);
								else
								{
									// ZOMBIE CANCELS TARGET, EITHER BECAUSE NO ROOM OR NULL POS
									jumper_state = 0;
									break;
								}
								
								tr.rotation = Quaternion.Euler(0, 90, 0);
							}
						}
					break;	
					case 1:
						// The parameter rises 5 per second, so a jump lasts 0.2 s. The end point
						// is recomputed every frame, so the curve follows the moving car.
						jumper_jump_t = jumper_jump_t + Time.deltaTime*5;
								
						Vector3 end = vehiclePos + jumper_vhcLocalPos;
						tr.position = Util.Hermite(jumper_jumpFrom, jumper_VelFrom, end, jumper_VelTo, jumper_jump_t);
						
						if(jumper_jump_t >= 0.5f && !CGame.Instance.player.IngameTutorialJumper && !CGame.popupLayer.HasTutorialGUI())
						{
							CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.jumper, Localization.Localize("TUTORIAL_4_title"), Localization.Localize("TUTORIAL_4_desc"));
						}
							
						// The hop sound plays at 0.1, and the tutorial appears at 0.5 if it has
						// not been shown and no other tutorial is open.
						if(jumper_jump_t >= 0.1f && !playedJumperSound)
						{
							playedJumperSound = true;
							SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Jumper_Hop, false);
						}
						
						// On landing the vehicle is told which side is occupied, the timer is
						// reused for time on the car, and the position snaps to the slot.
						if(jumper_jump_t >= 1f)
						{
							gameMode.vehicle.OnZombieJumpedOn((jumper_vhcLocalPos.x < 0)? 0 : 1);

							jumper_state = 2;
							jumper_jump_t = 0;
							tr.position = end;
							
							jumperAnimTime = 0;
							visualScript.CarHangInstant();
						}
					break;	
					case 2: // STUCK ON VEHICLE
						// A rider lets go after 15 seconds, or earlier if the vehicle dies.
						jumper_jump_t = jumper_jump_t + Time.deltaTime;
						if(jumper_jump_t >= 15f || !gameMode.vehicle.GetAlive)
						{
							jumper_state = 3;
						
							if(slicer != null)
							{
								slicer.SetHit();
							}
							
							roadObject.Deactivate(1.0f);
						}
					break;
				}
			break;
		}
	}
	
	/// <summary>
	/// Called by ZombieJumperBlockTrigger when the jumper's trigger touches a non-powerup object.
	/// </summary>
	public void OnJumperCollidedWithRoadObject()
	{
		OnHit();
		SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Jumper_Hit, false);
		
		// OnHit adds no score, so this call supplies the 100 points.
		Gamelogic.GameMode().AddScore(100, GameMode.eScoreReason.zombie_killed);
		
		if(gameMode != null && gameMode.vehicle != null && gameMode.vehicle.transform != null)
		{
			ParticleManager.Instance.MakeParticle(CGame.Instance.player.IsBloodEnabled? ParticleManager.eParticleType.fxBloodImpact : ParticleManager.eParticleType.fxGhostImpactShot, 
				roadObject.transform.position + Vector3.up, gameMode.vehicle.Rotation,
				1, gameMode.vehicle.vPhysics.currentSpeed*UnityEngine.Random.Range(0.4f, 0.75f));
		}
	}
	
	/// <summary>
	/// Runs after Update, so a riding jumper is placed at the vehicle's position for this frame and
	/// does not trail behind.
	/// </summary>
	public void LateUpdate()
	{
		if (gameMode == null || gameMode.vehicle == null)
        {
            return;
        }
        var vehiclePos = gameMode.vehicle.Position;
		
		switch(roadObject.type)
		{
			case RoadObject.eType.zombie_jumper:
				if(jumper_state == 2) // STUCK ON VEHICLE
				{
					// Attachment uses the unrotated offset from the vehicle position.
					tr.position = vehiclePos + jumper_vhcLocalPos;
					
					// RANDOM ANIMATIONS
					jumperAnimTime -= Time.deltaTime;
					// Every 0.3 to 0.6 s, picks pulling at 70% or hanging at 30%.
					if(jumperAnimTime <= 0)
					{
						jumperAnimTime = UnityEngine.Random.Range(0.3f, 0.6f);
						if(UnityEngine.Random.value < 0.7f)
						{
							visualScript.CarPull();
						}
						else
						{
							visualScript.CarHang();
						}
					}
				}
			break;
		}
	}
    /// <summary>
    /// Current hit points and the per-type maximum set by Activate.
    /// </summary>
    public int Health()
    {
        return health;
    }

    public int MaxHealth()
    {
        return max_health;
    }
	
}
