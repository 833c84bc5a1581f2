/*
 * Tests for the live Player, driven through the shared harness. Game.ToGarage boots to the garage,
 * optionally with a prefs file and a portal user. P reads the current player from CGame.Instance.
 * Each test changes cash, level, vehicles, weapons, energy or cloud data and checks the result.
 * Persistence tests use a fresh temp prefs file from TempPrefs, quit with Game.Do("quit"), boot
 * again on the same file, and delete the file in finally. Several asserts rely on a new profile
 * starting with 5200 cash, level 1, OldCar selected and 5 energy.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using V = Vehicle.eVehicleID;
using W = Weapon.eWeaponID;

public class PlayerTests
{
	/// <summary>
	/// P is looked up on every access, so after a quit and a second ToGarage it returns the newly
	/// booted player, not the old one.
	/// </summary>
	static Player P { get { return CGame.Instance.player; } }

	static int Price(V id) { return Vehicle.vehicleParams[id].price; }

	/// <summary>
	/// Public so PortalTests can reuse it. Guid format "N" gives 32 hex digits without dashes, so
	/// each call names a separate file and no two tests share saved data.
	/// </summary>
	public static string TempPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".json");
	}

	[Fact]
	public void ProfileIsStoredEncryptedAndIsThereInTheNextRun()
	{
		string file = TempPrefs();
		try {
			Game.ToGarage(prefsFile: file);
			Assert.Equal(5200, P.Cash);
			Assert.Equal(1, P.Level);
			Assert.Equal(V.OldCar, P.SelectedVehicleID);
			// OldCar starts selected but not owned, so this first buy succeeds and takes its price
			// out of the 5200.
			Assert.True(P.BuyVehicle(V.OldCar));
			P.HiScore = 77;
			P.ConsumeEnergy(2);
			// PlayerData holds RC4-encrypted JSON, and decoding it gives a Hashtable of string
			// values. That is why the high score compares as "77" rather than 77.
			Hashtable stored = MiniJSON.JsonDecode(RC4.Decrypt("SAVE_DATA_KEY_PLACEHOLDER", PlayerPrefs.GetString("PlayerData"))) as Hashtable;
			Assert.Equal("77", stored["BS"]);
			Assert.Equal((5200 - Price(V.OldCar)).ToString(), stored["C"]);
			// Quitting ends the session, so the next ToGarage on the same file boots only from
			// what was saved.
			Game.Do("quit");

			Game.ToGarage(prefsFile: file);
			Assert.Equal(5200 - Price(V.OldCar), P.Cash);
			Assert.Equal(77, P.HiScore);
			Assert.True(P.HasVehicle(V.OldCar));
			// 5 energy minus the 2 consumed leaves 3. At about 600 s per charge none has come back
			// yet, and the 550–600 range allows for the seconds the test itself took.
			Assert.Equal(3, P.GetEnergy());
			Assert.InRange(P.GetRechargeCountdown(), 550, 600);
		} finally {
			File.Delete(file);
		}
	}

	[Fact]
	public void PlainJsonProfileLoadsAndAMissingOneResets()
	{
		Game.ToGarage();
		// Unencrypted JSON is accepted too. An OV row is a vehicle id followed by the levels of
		// parts 0, 1 and 2, so this row gives the Jeep's part 2 a level of 3.
		PlayerPrefs.SetString("PlayerData", "{\"L\":\"7\",\"C\":\"999\",\"OV\":[[\"2\",\"1\",\"0\",\"3\"]]}");
		P.LoadData();
		Assert.Equal(7, P.Level);
		Assert.Equal(999, P.Cash);
		Assert.Equal(3, P.GetVehicleUpgrade(V.Jeep, 2));

		// With no PlayerData key, LoadData falls back to the starting profile: level 1, 5200 cash
		// and no Jeep.
		PlayerPrefs.DeleteKey("PlayerData");
		P.LoadData();
		Assert.Equal(1, P.Level);
		Assert.Equal(5200, P.Cash);
		Assert.False(P.HasVehicle(V.Jeep));
	}

	[Fact]
	public void BuyVehiclePricesByBuyTypeAndRefuses()
	{
		Game.ToGarage();
		P.Cash = 1000000;
		Assert.True(P.BuyVehicle(V.Jeep));
		Assert.True(P.BuyVehicle(V.Buggy, Player.eBuyType.early));
		Assert.True(P.BuyVehicle(V.Hotrod, Player.eBuyType.special_offer_unlock_and_buy));
		Assert.True(P.BuyVehicle(V.Hummer, Player.eBuyType.special_offer_buy));
		// Expected total by buy type. A normal buy costs the list price. An early buy costs
		// double. Unlock-and-buy costs double times 0.75, truncated to int. A special-offer buy
		// costs 0.75 of the price. For example, a 1000 price under unlock-and-buy costs 1500.
		int spent = Price(V.Jeep) + Price(V.Buggy) * 2 + (int)(Price(V.Hotrod) * 2 * 0.75f) + (int)(Price(V.Hummer) * 0.75f);
		Assert.Equal(1000000 - spent, P.Cash);
		Assert.Contains("Analytics: CarBought value=Jeep", Engine.Log);
		Assert.Contains("Analytics: CarBoughtOnWeekly value=Buggy", Engine.Log);
		Assert.Contains("Analytics: CarBoughtOnWeekly value=Hotrod", Engine.Log);
		// A special_offer_buy writes no analytics line naming the car.
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Analytics") && l.Contains("Hummer"));

		// A second buy of an owned vehicle is refused. A buy the cash can't cover is refused and
		// leaves cash untouched.
		Assert.False(P.BuyVehicle(V.Jeep));
		P.Cash = 100;
		Assert.False(P.BuyVehicle(V.Slicer));
		Assert.Equal(100, P.Cash);
		Assert.False(P.HasVehicle(V.Slicer));
		// With unlock-all every vehicle counts as owned, so buying one is refused as already
		// owned.
		P.Has_IAP_UnlockedAllItem = true;
		Assert.True(P.HasVehicle(V.Slicer));
		Assert.False(P.BuyVehicle(V.Slicer));
	}

	[Fact]
	public void UpgradeVehiclePartsUpToTheMaximum()
	{
		Game.ToGarage();
		// An unowned vehicle can't be upgraded. After buying OldCar, the remaining cash does not
		// cover part 1, so that upgrade is refused without charging.
		Assert.False(P.UpgradeVehicle(V.OldCar, 0));
		P.BuyVehicle(V.OldCar);
		int cash = P.Cash;
		Assert.False(P.UpgradeVehicle(V.OldCar, 1));
		Assert.Equal(cash, P.Cash);

		P.Cash = 1000000;
		Vehicle.VehicleParams vp = Vehicle.vehicleParams[V.OldCar];
		Assert.True(P.UpgradeVehicle(V.OldCar, 0));
		// By the price arrays used here, part 0 is engine, 1 is armor and 2 is fuel. Step i of a
		// part is charged at entry i of its array.
		int spent = vp.price_engine[0];
		for (int i = 0; i < Vehicle.MAX_VEHICLE_UPGRADE; i++) {
			Assert.True(P.UpgradeVehicle(V.OldCar, 1));
			Assert.True(P.UpgradeVehicle(V.OldCar, 2));
			spent += vp.price_armor[i] + vp.price_fuel[i];
		}
		// Once a part is at MAX_VEHICLE_UPGRADE, further upgrades are refused and nothing is
		// charged.
		Assert.False(P.UpgradeVehicle(V.OldCar, 2));
		Assert.Equal(1000000 - spent, P.Cash);
		Assert.Equal(1, P.GetVehicleUpgrade(V.OldCar, 0));
		Assert.Equal(Vehicle.MAX_VEHICLE_UPGRADE, P.GetVehicleUpgrade(V.OldCar, 1));

		// Unlock-all owns a vehicle that was never bought, and its parts upgrade too.
		P.Has_IAP_UnlockedAllItem = true;
		Assert.True(P.UpgradeVehicle(V.Jeep, 0));
		Assert.Equal(1, P.GetVehicleUpgrade(V.Jeep, 0));
	}

	[Fact]
	public void WeaponsBuyUpgradeAndUnlockByLevel()
	{
		Game.ToGarage();
		Assert.True(P.BuyWeapon(W.MachineGun));
		Assert.False(P.BuyWeapon(W.MachineGun));
		int cash = P.Cash;
		Assert.False(P.BuyWeapon(W.ShotGun));
		Assert.Equal(cash, P.Cash);

		// RefreshUnlockedWeapons grants weapons by level. At level 6 the ShotGun and
		// RocketLauncher are granted, but not the FlameThrower.
		P.Level = 6;
		P.RefreshUnlockedWeapons();
		Assert.True(P.HasWeapon(W.ShotGun));
		Assert.True(P.HasWeapon(W.RocketLauncher));
		Assert.False(P.HasWeapon(W.FlameThrower));
		Assert.Equal(0, P.GetWeaponUpgrade(W.None));

		P.Cash = 100;
		Assert.False(P.UpgradeWeapon(W.ShotGun));
		Assert.Equal(100, P.Cash);
		P.Cash = 1000000;
		// Each upgrade charges the next magazine price. After MAX_WEAPON_UPGRADE steps the next
		// one is refused, and the total charged equals the sum from SumMagazines.
		for (int i = 0; i < Weapon.MAX_WEAPON_UPGRADE; i++) {
			Assert.True(P.UpgradeWeapon(W.MachineGun));
		}
		Assert.False(P.UpgradeWeapon(W.MachineGun));
		Assert.Equal(Weapon.MAX_WEAPON_UPGRADE, P.GetWeaponUpgrade(W.MachineGun));
		Assert.Equal(1000000 - SumMagazines(W.MachineGun), P.Cash);
	}

	/// <summary>
	/// Adds up every entry of the weapon's magazinePrices, which is the full cost the upgrade loop
	/// above is expected to pay.
	/// </summary>
	static int SumMagazines(W id)
	{
		int sum = 0;
		foreach (int p in Weapon.weaponParams[id].magazinePrices) sum += p;
		return sum;
	}

	[Fact]
	public void UpgradeCountsAndRewards()
	{
		Game.ToGarage();
		// 5200: the selected OldCar's armor and fuel, and buying the machine gun
		Assert.Equal(2, P.GetAvailableUpgradeCount());
		// Before the machine gun is bought, the purchase itself counts as the one weapon upgrade.
		// Once it is owned and selected, its own upgrade raises the available count to 3.
		Assert.Equal(1, P.GetWeaponUpgradeCount());
		P.BuyWeapon(W.MachineGun);
		P.SelectedWeaponID = W.MachineGun;
		Assert.Equal(3, P.GetAvailableUpgradeCount());
		// Cash equal to the first fuel price still covers two upgrades and one weapon upgrade.
		// Zero cash covers none.
		P.Cash = Vehicle.vehicleParams[V.OldCar].price_fuel[0];
		Assert.Equal(2, P.GetAvailableUpgradeCount());
		Assert.Equal(1, P.GetWeaponUpgradeCount());
		P.Cash = 0;
		Assert.Equal(0, P.GetAvailableUpgradeCount());
		Assert.Equal(0, P.GetWeaponUpgradeCount());

		// The refill value follows the level. Level 1 gets the first ReplenishValues entry and
		// level 99 gets 12000. At level 8 the levelUp share reward is three times its base value,
		// while the JeepBought reward is unscaled.
		Assert.Equal(ServerData.ReplenishValues[0], Player.GetRefillCoinValue());
		P.Level = 99;
		Assert.Equal(12000, Player.GetRefillCoinValue());
		P.Level = 8;
		Assert.Equal(ServerData.ShareReward_levelUp * 3, Player.GetFacebookShareReward(eFacebookShareType.levelUp));
		Assert.Equal(ServerData.ShareReward_JeepBought, Player.GetFacebookShareReward(eFacebookShareType.JeepBought));
		Assert.Equal(900, Player.GetRewardCoinOnLevel(3));
	}

	[Fact]
	public void EnergyConsumesRechargesOverTimeAndRefills()
	{
		Game.ToGarage();
		Assert.Equal(5, P.GetEnergy());
		P.ConsumeEnergy(1);
		Assert.InRange(P.GetRechargeCountdown(), 590, 600);
		P.ConsumeEnergy(2);
		Assert.Equal(2, P.GetEnergy());
		// 700 s away: one charge done, the next due in 500 s
		PlayerPrefs.SetString("RET", DateTime.Now.AddSeconds(-700).Ticks.ToString());
		P.LoadData();
		Assert.Equal(4, P.GetEnergy());
		Assert.InRange(P.GetRechargeCountdown(), 490, 500);

		P.ConsumeEnergy(4);
		// Spending all 4 remaining energy sets NeedTripleKeyNotification to 1.
		Assert.Equal(1, P.NeedTripleKeyNotification);
		P.Has_IAP_EnergyMultiplier = true;
		// The multiplier triples the maximum from 5 to 15. When it is removed, UpdateEnergy brings
		// the energy back down to 5.
		Assert.Equal(15, P.GetMaxEnergy());
		P.FullRechargeEnergy();
		Assert.Equal(15, P.GetEnergy());
		P.Has_IAP_EnergyMultiplier = false;
		P.UpdateEnergy();
		Assert.Equal(5, P.GetEnergy());
	}

	[Fact]
	public void CloudCopyMergesOnlyWhenTheCloudIsEnabled()
	{
		Game.ToGarage();
		P.BuyVehicle(V.OldCar);
		// After a purchase the cloud copy matches the local save string exactly.
		Assert.Equal(P.GetSaveDataStr(), PluginManager.core.GetCloudData());
		P.HiScore = 500;
		Hashtable cloud = MiniJSON.JsonDecode(PluginManager.core.GetCloudData()) as Hashtable;
		cloud["L"] = "4";
		cloud["BS"] = "100";
		cloud["DR"] = "900";
		cloud["HDC"] = "1";
		cloud["OV"] = new ArrayList { new ArrayList { "1", "0", "2", "0" }, new ArrayList { "2", "1", "0", "0" } };
		cloud["OW"] = new ArrayList { new ArrayList { "1", "3" } };
		cloud["MD"] = new Hashtable { { "m", "1" } };
		string data = MiniJSON.JsonEncode(cloud);

		// MergeData leaves the profile alone while CloudEnabled is unset or 0. It also does not
		// write CloudEnabled itself, so the -1 default still comes back.
		P.MergeData(data);
		Assert.Equal(-1, PlayerPrefs.GetInt("CloudEnabled", -1));
		Assert.Equal(1, P.Level);
		PlayerPrefs.SetInt("CloudEnabled", 0);
		P.MergeData(data);
		Assert.Equal(1, P.Level);

		// Once the cloud is enabled, LoadData takes level, distance record, the double-coins flag,
		// vehicle and weapon upgrades and mission data from the cloud. The local 500 high score is
		// kept over the cloud's 100, cash stays local, and the cloud copy is rewritten to match
		// the result.
		PlayerPrefs.SetInt("CloudEnabled", 1);
		PluginManager.core.SaveCloudData(data);
		P.LoadData();
		Assert.Equal(4, P.Level);
		Assert.Equal(500, P.HiScore);
		Assert.Equal(900, P.DistanceRecord);
		Assert.True(P.Has_IAP_DoubleCoins);
		Assert.Equal(2, P.GetVehicleUpgrade(V.OldCar, 1));
		Assert.Equal(1, P.GetVehicleUpgrade(V.Jeep, 0));
		Assert.Equal(3, P.GetWeaponUpgrade(W.MachineGun));
		Assert.Equal("1", P.MissionData["m"]);
		Assert.Equal(5200 - Price(V.OldCar), P.Cash);
		Assert.Equal(P.GetSaveDataStr(), PluginManager.core.GetCloudData());
	}

	[Fact]
	public void SignedInStartAsksTheCloudQuestionOnce()
	{
		// Both the general and the per-user cloud keys hold data. After 3 s the CLOUD SAVE prompt
		// has appeared, and splitting the screen into exactly two parts shows it appears once.
		Game.Start(kongUser: "alice:1001");
		PlayerPrefs.SetString("CloudSaveData", "{}");
		PlayerPrefs.SetString("CloudSaveData1001", "{}");
		Engine.Run(3);
		Assert.Equal(2, Game.Screen().Split("CLOUD SAVE").Length);
	}

	[Fact]
	public void CloudCopyStaysWithItsPortalUser()
	{
		string file = TempPrefs();
		try {
			// Enables the cloud and grants double coins for one portal user. A second user booting
			// on the same prefs file does not get them, because cloud copies are keyed by the user
			// id, as the CloudSaveData1001 key above shows.
			Game.ToGarage(kongUser: "alice:1001", prefsFile: file);
			PlayerPrefs.SetInt("CloudEnabled", 1);
			P.Has_IAP_DoubleCoins = true;
			P.BuyVehicle(V.OldCar);
			Game.Do("quit");

			Game.ToGarage(kongUser: "bob:2002", prefsFile: file);
			Assert.False(P.Has_IAP_DoubleCoins);
		} finally {
			File.Delete(file);
		}
	}
}
