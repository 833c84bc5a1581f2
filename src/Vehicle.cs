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

	public bool GetAlive { get { return Life > 0.1f && Fuel > 0.1f; } }
	public bool GetActive { get { return gameObject.activeInHierarchy; } }
	public Vector3 Position { get { return transform.position; } }
	public Quaternion Rotation { get { return transform.rotation; } }

	public void OnZombieJumpedOn(int side)
	{
	}

	public void OnZombieJumpedOff(int side)
	{
	}

	public void addNitroAfterShootTarget()
	{
	}
}

public class VehiclePhysics
{
	public VehicleSound vSound = new VehicleSound();
	public float currentSpeed;

	public void Jump(float force)
	{
	}

	public int GetZombiesOnCar(int side)
	{
		return 0;
	}

	public Vector3 GetZombieJumpPosition_Left(int slot)
	{
		return Vector3.zero;
	}

	public Vector3 GetZombieJumpPosition_Right(int slot)
	{
		return Vector3.zero;
	}
}

public class VehicleSound
{
	public float GetRPM()
	{
		return 0;
	}
}
