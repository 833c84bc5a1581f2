/*
 * Fires automatically each frame while the game mode is in progress and the vehicle alive. Once
 * its reload timer runs out, it picks the nearest live RoadObject ahead within range along z,
 * plays the shot sound, and then either sets the target's zombie burning (flamethrower) or shoots
 * it for damage. The static weaponParams table holds each weapon's price, magazine prices and
 * unlock level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon : MonoBehaviour
{
	public enum eWeaponID
	{
		None = 0,
		MachineGun = 1,
		ShotGun = 2,
		RocketLauncher = 3,
		FlameThrower = 4,
	}

	public class WeaponParams
	{
		public eWeaponID ID;
		public int price;
		public int[] magazinePrices;
		public int unlockLevel;

		public WeaponParams(eWeaponID id, int price, int[] magazinePrices, int unlockLevel)
		{
			ID = id;
			this.price = price;
			this.magazinePrices = magazinePrices;
			this.unlockLevel = unlockLevel;
		}
	}

	public static int MAX_WEAPON_UPGRADE = 5;
	public static float FLAMETHROWER_BURN_DAMAGE_PER_SEC = 40;

	// Game data: made-up prices and unlock levels. None has no params.
	public static Dictionary<eWeaponID, WeaponParams> weaponParams = new Dictionary<eWeaponID, WeaponParams>() {
		{eWeaponID.None, null},
		{eWeaponID.MachineGun, new WeaponParams(eWeaponID.MachineGun, 2000, new int[] {300, 600, 1200, 2400, 4800}, 1)},
		{eWeaponID.ShotGun, new WeaponParams(eWeaponID.ShotGun, 6000, new int[] {600, 1200, 2400, 4800, 9600}, 3)},
		{eWeaponID.RocketLauncher, new WeaponParams(eWeaponID.RocketLauncher, 15000, new int[] {1000, 2000, 4000, 8000, 16000}, 6)},
		{eWeaponID.FlameThrower, new WeaponParams(eWeaponID.FlameThrower, 30000, new int[] {1500, 3000, 6000, 12000, 24000}, 10)},
	};

	public eWeaponID ID;
	public int damage = 2;
	public float fireInterval = 0.25f;
	public float range = 40;
	public SoundManager.eSounds shootSound = SoundManager.eSounds.Ingame_MachineGun_Shoot;

	/// <summary>
	/// Seconds until the next shot; it keeps falling below 0 while idle, so the first target that
	/// appears is shot at once.
	/// </summary>
	private float reload = 0;

	// Fires at the nearest live zombie ahead in range; the flamethrower sets it on fire.
	void Update()
	{
		GameMode gm = Gamelogic.GameMode();
		reload -= Time.deltaTime;
		if(gm == null || gm.State != GameMode.eState.inprogress || !gm.vehicle.GetAlive || reload > 0)
			return;

		Vector3 muzzle = transform.position;
		RoadObject target = null;
		foreach(RoadObject ro in FindObjectsOfType<RoadObject>())
		{
			float dz = ro.transform.position.z - muzzle.z;
			// Only z distance counts: a target 5 ahead but far to the side beats one 6 ahead
			// straight on, and objects behind or at range or beyond are skipped.
			if(ro.IsAlive && dz > 0 && dz < range && (target == null || dz < target.transform.position.z - muzzle.z))
				target = ro;
		}
		if(target == null)
			return;

		// The timer restarts only when a shot is actually fired.
		reload = fireInterval;
		SoundManager.Instance.PlayWeaponSound(shootSound, transform);
		// The flamethrower deals no direct damage here; it only calls Burn.
		if(ID == eWeaponID.FlameThrower)
		{
			target.zombie.Burn();
			return;
		}
		target.zombie.OnShot(damage, muzzle);
		if(target.zombie.Health() == 0)
			Debug.Log("Zombie killed by weapon " + ID + ": " + target.type);
	}
}
