/*
 * Moves the player's car each fixed step. Vehicle works out whether it is driving (game mode in
 * progress and car alive), starts or stops the skid sound when steering changes, and passes steer
 * and driving to VehiclePhysics.Step, which sets the car's position limits, yaw and rigidbody
 * velocity. While driving it burns fuel, and it runs down beast mode, which nitro from ten shot
 * targets turns on for 5 seconds. Each model's prices and speed settings come from the static
 * vehicleParams table. VehiclePhysics also counts zombies riding on each side, and VehicleSound
 * turns its speed into an RPM fraction.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vehicle : MonoBehaviour
{
	public enum eVehicleID
	{
		None = 0,
		OldCar = 1,
		Jeep,
		Buggy,
		Hotrod,
		Hummer,
		Slicer,
		TheMadness,
		Agera,
	}

	/// <summary>
	/// The car's price and per-level upgrade prices for engine, armor and fuel; the camera and
	/// speed fields keep their defaults, because the constructor sets only prices.
	/// </summary>
	public class VehicleParams
	{
		public int price;
		public int[] price_engine;
		public int[] price_armor;
		public int[] price_fuel;
		public Vector3 cameraOffset = new Vector3(0, 4, -7);
		public float cameraAngle = 20;
		public float maxSpeed = 20;

		public VehicleParams(int price, int[] engine, int[] armor, int[] fuel)
		{
			this.price = price;
			price_engine = engine;
			price_armor = armor;
			price_fuel = fuel;
		}
	}

	public static int MAX_VEHICLE_UPGRADE = 5;

	// Game data: made-up prices, kept in code as DailyBonus keeps its rewards. None has no params.
	public static Dictionary<eVehicleID, VehicleParams> vehicleParams = new Dictionary<eVehicleID, VehicleParams>() {
		{eVehicleID.None, null},
		{eVehicleID.OldCar, new VehicleParams(5000, new int[] {500, 1000, 2000, 4000, 8000}, new int[] {400, 800, 1600, 3200, 6400}, new int[] {300, 600, 1200, 2400, 4800})},
		{eVehicleID.Jeep, new VehicleParams(15000, new int[] {1000, 2000, 4000, 8000, 16000}, new int[] {800, 1600, 3200, 6400, 12800}, new int[] {600, 1200, 2400, 4800, 9600})},
		{eVehicleID.Buggy, new VehicleParams(30000, new int[] {1500, 3000, 6000, 12000, 24000}, new int[] {1200, 2400, 4800, 9600, 19200}, new int[] {900, 1800, 3600, 7200, 14400})},
		{eVehicleID.Hotrod, new VehicleParams(50000, new int[] {2000, 4000, 8000, 16000, 32000}, new int[] {1600, 3200, 6400, 12800, 25600}, new int[] {1200, 2400, 4800, 9600, 19200})},
		{eVehicleID.Hummer, new VehicleParams(80000, new int[] {3000, 6000, 12000, 24000, 48000}, new int[] {2400, 4800, 9600, 19200, 38400}, new int[] {1800, 3600, 7200, 14400, 28800})},
		{eVehicleID.Slicer, new VehicleParams(120000, new int[] {4000, 8000, 16000, 32000, 64000}, new int[] {3200, 6400, 12800, 25600, 51200}, new int[] {2400, 4800, 9600, 19200, 38400})},
		{eVehicleID.TheMadness, new VehicleParams(180000, new int[] {5000, 10000, 20000, 40000, 80000}, new int[] {4000, 8000, 16000, 32000, 64000}, new int[] {3000, 6000, 12000, 24000, 48000})},
		{eVehicleID.Agera, new VehicleParams(250000, new int[] {6000, 12000, 24000, 48000, 96000}, new int[] {4800, 9600, 19200, 38400, 76800}, new int[] {3600, 7200, 14400, 28800, 57600})},
	};

	public eVehicleID ID;
	public VehicleParams vParams;
	public VehiclePhysics vPhysics;
	public Weapon Weapon;
	public float Life = 100;
	public float Fuel = 100;
	/// <summary>
	/// Burned only while driving: at 1 per second, a full 100 fuel lasts 100 seconds.
	/// </summary>
	public float fuelPerSecond = 1;
	/// <summary>
	/// Sideways speed in units per second at steer 1; Step multiplies it by the steer input.
	/// </summary>
	public float steerSpeed = 8;
	/// <summary>
	/// Step clamps x to plus or minus this, so the default road is 10 units wide.
	/// </summary>
	public float roadHalfWidth = 5;

	/// <summary>
	/// Rises by 10 for each shot target; at 100 it starts beast mode and goes back to 0.
	/// </summary>
	private float nitro = 0;
	/// <summary>
	/// Seconds of beast mode left; above 0 means beast mode is on.
	/// </summary>
	private float beastTime = 0;
	/// <summary>
	/// Last steering state, kept so that the skid sound is started or stopped only on a change, not
	/// on every step.
	/// </summary>
	private bool steering;

	/// <summary>
	/// Either running out of fuel or losing life stops driving, because each must stay above 0.1.
	/// </summary>
	public bool GetAlive { get { return Life > 0.1f && Fuel > 0.1f; } }
	public bool GetActive { get { return gameObject.activeInHierarchy; } }
	public Vector3 Position { get { return transform.position; } }
	public Quaternion Rotation { get { return transform.rotation; } }

	void Awake()
	{
		// ID must be set before Awake, for example on the prefab; for None the table holds null,
		// and MaxSpeed in Step could then not be read.
		vParams = vehicleParams[ID];
		vPhysics = new VehiclePhysics(this);
	}

	public void AttachWeapon(Weapon prefab)
	{
		if(prefab == null) return;
		Weapon = Instantiate(prefab) as Weapon;
		Weapon.transform.parent = transform;
		Weapon.transform.localPosition = Vector3.up;
	}

	/// <summary>
	/// When not driving, steer is forced to 0, so Step only brakes and the skid sound stops.
	/// </summary>
	void FixedUpdate()
	{
		GameMode gm = Gamelogic.GameMode();
		bool driving = gm != null && gm.State == GameMode.eState.inprogress && GetAlive;
		float steer = driving ? UController.Instance.GetControl() : 0;
		// True only on a change: 0 to 0.5 starts the skid sound, while 0.5 to -0.3 leaves it
		// playing.
		if((steer != 0) != steering)
		{
			steering = steer != 0;
			if(steering) SoundManager.Instance.PlayCarSkidding();
			else SoundManager.Instance.StopCarSkidding();
		}
		vPhysics.Step(steer, driving);
		if(driving)
		{
			// Clamped at 0; once fuel falls to 0.1 or below, GetAlive is false and driving ends on
			// the next step.
			Fuel = Mathf.Max(Fuel - fuelPerSecond * Time.deltaTime, 0);
		}
		// Counts down even when not driving, so beast mode ends about 5 seconds after it starts in
		// any case.
		if(beastTime > 0)
		{
			beastTime -= Time.deltaTime;
			if(beastTime <= 0) SetBeastMode(false);
		}
	}

	/// <summary>
	/// Life is clamped at 0; every call also shakes the camera and plays a hit sound, whatever the
	/// amount, even 0.
	/// </summary>
	public void Damage(float amount)
	{
		Life = Mathf.Max(Life - amount, 0);
		CameraLogic.Instance.ShakeImpulse(0.05f);
		SoundManager.Instance.playCarHitSounds();
	}

	public void OnZombieJumpedOn(int side)
	{
		// side indexes a two-entry array, so only 0 and 1 are valid; any other value throws
		// IndexOutOfRangeException.
		vPhysics.zombiesOnCar[side]++;
		SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Jumper_Land, false);
	}

	public void OnZombieJumpedOff(int side)
	{
		// Clamped at 0, so a jump-off without a matching jump-on leaves the count at 0.
		vPhysics.zombiesOnCar[side] = Mathf.Max(vPhysics.zombiesOnCar[side] - 1, 0);
	}

	public void addNitroAfterShootTarget()
	{
		// Ignored during beast mode; ten calls from 0 reach 100 and start it.
		if(beastTime > 0) return;
		nitro += 10;
		if(nitro >= 100) SetBeastMode(true);
	}

	/// <summary>
	/// Both directions reset nitro; on gives 5 seconds, off clears the timer, and each switches the
	/// camera mode and the beast loop sound.
	/// </summary>
	void SetBeastMode(bool on)
	{
		nitro = 0;
		beastTime = on ? 5 : 0;
		CameraLogic.Instance.SetBeastMode(on);
		SoundManager.Instance.PlaySound(on ? SoundManager.eSounds.Ingame_Beast_Mode_On : SoundManager.eSounds.Ingame_Beast_Mode_Off, false);
		if(on) SoundManager.Instance.playBeastLoop();
		else SoundManager.Instance.stopBeastLoop();
	}
}

/// <summary>
/// Per-car motion state that Vehicle drives once per fixed step; it writes the car's transform and
/// rigidbody velocity directly.
/// </summary>
public class VehiclePhysics
{
	public VehicleSound vSound;
	/// <summary>
	/// Forward (z) speed, kept between 0 and MaxSpeed by Step; VehicleSound also reads it.
	/// </summary>
	public float currentSpeed;
	/// <summary>
	/// Counts of zombies riding on side 0 and side 1, changed by Vehicle's jump-on and jump-off
	/// handlers.
	/// </summary>
	public int[] zombiesOnCar = new int[2];

	private Vehicle vehicle;
	/// <summary>
	/// Upward speed set by Jump and pulled down by 30 units per second squared while airborne or
	/// rising.
	/// </summary>
	private float verticalSpeed;

	public VehiclePhysics(Vehicle v)
	{
		vehicle = v;
		vSound = new VehicleSound(this);
	}

	public float MaxSpeed { get { return vehicle.vParams.maxSpeed; } }

	// Speeds up to maxSpeed while driving, slows down to a stop otherwise; steer moves sideways on the road.
	public void Step(float steer, bool driving)
	{
		float dt = Time.deltaTime;
		// Accelerates at a quarter of MaxSpeed per second and brakes at MaxSpeed per second: with
		// maxSpeed 20, reaching full speed from rest takes 4 s and stopping takes 1 s.
		currentSpeed = driving ? Mathf.Min(currentSpeed + MaxSpeed * 0.25f * dt, MaxSpeed) : Mathf.Max(currentSpeed - MaxSpeed * dt, 0);
		Transform tr = vehicle.transform;
		Vector3 p = tr.position;
		// Gravity acts in the air or while still rising, so after a Jump from y 0 it applies from
		// the first step.
		if(p.y > 0 || verticalSpeed > 0)
		{
			verticalSpeed -= 30 * dt;
		}
		// Landing: a car below the road is put back at y 0 and its vertical speed cleared.
		if(p.y < 0)
		{
			p.y = 0;
			verticalSpeed = 0;
		}
		// Keeps the car on the road: with roadHalfWidth 5, an x of 7 becomes 5.
		p.x = Mathf.Clamp(p.x, -vehicle.roadHalfWidth, vehicle.roadHalfWidth);
		tr.position = p;
		// Yaw follows steer only, 10 degrees per unit, and snaps back to straight when steer is 0.
		tr.rotation = Quaternion.Euler(0, steer * 10, 0);
		// Velocity is replaced, not added to, each step, so the rigidbody keeps no momentum of its
		// own.
		vehicle.rigidbody.velocity = new Vector3(steer * vehicle.steerSpeed, verticalSpeed, currentSpeed);
	}

	public void Jump(float force)
	{
		// Replaces the current vertical speed, so a Jump in mid-air also cancels any fall.
		verticalSpeed = force;
	}

	// 0 or 1 picks a free slot on that side; 2 means no room.
	public int GetZombiesOnCar(int side)
	{
		return zombiesOnCar[side];
	}

	/// <summary>
	/// Slot 0 gives the front spot (z 0.8) and any other slot the back one (z -0.8); the right side
	/// mirrors this at x 1.2.
	/// </summary>
	public Vector3 GetZombieJumpPosition_Left(int slot)
	{
		return new Vector3(-1.2f, 0.5f, slot == 0 ? 0.8f : -0.8f);
	}

	public Vector3 GetZombieJumpPosition_Right(int slot)
	{
		return new Vector3(1.2f, 0.5f, slot == 0 ? 0.8f : -0.8f);
	}
}

public class VehicleSound
{
	private VehiclePhysics physics;

	public VehicleSound(VehiclePhysics p)
	{
		physics = p;
	}

	public float GetRPM()
	{
		// Speed as a fraction of MaxSpeed, which Step keeps between 0 and 1: 10 of 20 gives 0.5.
		return physics.currentSpeed / physics.MaxSpeed;
	}
}
