/*
 * Holds one player's saved profile and keeps it in PlayerPrefs and in a cloud copy. The profile
 * covers cash, level, records, owned and upgraded vehicles, weapons and maps, settings, purchase
 * flags, tutorial bits and an energy meter that refills over time. The constructor calls LoadData,
 * which reads the PlayerPrefs JSON or resets to defaults, then merges cloud data at once or when
 * OnCloudDataArrived fires. Most property setters and every successful purchase write the whole
 * profile through SaveData, and purchases also upload the smaller ToHashtableSimple JSON.
 * MergeData combines cloud and local values with maxima, ORs and unions, so merged counters and
 * ownership only rise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Player
{
	/// <summary>
	/// Base energy capacity; GetMaxEnergy multiplies it by ENERGY_IAP_MULTIPLIER when the energy
	/// purchase flag is set, giving 5 or 15.
	/// </summary>
	public static int MAX_ENERGY = 5;
	/// <summary>
	/// Seconds needed to regain one energy point; it is added to rechargeEndTime with AddSeconds.
	/// </summary>
	public static int ENERGY_RECHARGE_TIME = 600;
	public static int ENERGY_IAP_MULTIPLIER = 3;
	/// <summary>
	/// Price factor for special-offer purchases in BuyVehicle: a 1000 price becomes 750, or 1500
	/// when the doubled early price is discounted.
	/// </summary>
	public static float SPECIAL_OFFER_VALUE = 0.75f;
		
	public static int REMIND_VEHICLE_DAY = 20; // Remind user after a 20 days
	public static int REMIND_WEAPON_DAY = 13; // Remind user after a 13 days
		
	public static int SCORE_MULTIPLIER = 30;

	/// <summary>
	/// Bit values stored together in ingameTutorialValue; each is a distinct power of two, so 5
	/// means start and combo are both set.
	/// </summary>
	public enum eTutorialFlags
	{
		start = 1,
		crash = 2,
		combo = 4,
		jumper = 8,
		losekey = 16,
		steering = 32,
		beastmode = 64,
	}
	
	private int level;
	private int cash;
	private int energy;
	/// <summary>
	/// Moment the next energy point is due; it is stored outside the JSON profile under the "RET"
	/// PlayerPrefs key as ticks.
	/// </summary>
	private DateTime rechargeEndTime;
	private int hiScore;
	private int distanceRecord;
	private int drivenDistance;
	private int zombiesKilled;
	private int zombiesKilledInOneRunMax;
	private int comboMax;
	private int day;

	private Vehicle.eVehicleID selectedVehicleId;
	private Weapon.eWeaponID selectedWeaponId;
	/// <summary>
	/// Saved under "SPI_Ids" in the local profile only; the cloud copy does not carry it.
	/// </summary>
	public List<PerkItem.eID> selectedPerkItemIds = new List<PerkItem.eID>();
	private bool isMusicEnabled = true;
	private bool isVoiceEnabled = true;
	private bool isBloodEnabled = true;
	private bool is18Checked = false;

	private GfxSettings.eQualityDetail quality = GfxSettings.eQualityDetail.high;
	private GfxSettings.eControl control = GfxSettings.eControl.push;

	private Map.eMapId mapId = Map.eMapId.desert;

	private bool has_IAP_UnlockedAllItem;
	private bool has_IAP_DoubleCoins;
	private bool has_IAP_EnergyMultiplier;
	private bool has_IAP_GoPremium;
	private bool is_free_energie_refill_used;

	private string version = string.Empty;
	/// <summary>
	/// Tutorial progress counter, separate from the bit flags in ingameTutorialValue; loading and
	/// merging raise it from 0 to 1 once any vehicle is owned.
	/// </summary>
	private int tutorialState;
	private int ingameTutorialValue;
	/// <summary>
	/// Set to 1 by ConsumeEnergy the first time energy reaches zero or below, unless it is already
	/// non-zero.
	/// </summary>
	private int needTripleKeyNotification;
	private int needGoPremiumNotification;
	/// <summary>
	/// Counts Day changes since the last weapon buy or upgrade; BuyWeapon and UpgradeWeapon reset
	/// it to 0.
	/// </summary>
	private int elapsedWeaponModifyDay;
	/// <summary>
	/// Counts Day changes since the last vehicle buy or upgrade; BuyVehicle and UpgradeVehicle
	/// reset it to 0.
	/// </summary>
	private int elapsedCarModifyDay;
	private bool isFacebookLiked;
	
	/// <summary>
	/// Picks the coin price of a refill from the server table by level, using Level - 1 as the
	/// index. At level 3 with a table of 5 entries it returns entry 2; at level 0, or a level past
	/// the table end, it returns 12000.
	/// </summary>
	public static int GetRefillCoinValue()
	{
		if(CGame.Instance.player.Level > 0 && CGame.Instance.player.Level-1 < ServerData.ReplenishValues.Count) 
			return ServerData.ReplenishValues[CGame.Instance.player.Level-1];
		else
			return 12000;
	
	}
	
	/// <summary>
	/// Maps a share type to its reward from ServerData. Any type not listed returns 0.
	/// </summary>
	public static int GetFacebookShareReward(eFacebookShareType type)
	{
		switch(type){
		case eFacebookShareType.highScore:
			return ServerData.ShareReward_HighScore;
		case eFacebookShareType.OldCarBought:
			return ServerData.ShareReward_OldCarBought;
		case eFacebookShareType.JeepBought:
			return ServerData.ShareReward_JeepBought;
		case eFacebookShareType.BuggyBought:
			return ServerData.ShareReward_BuggyBought;
		case eFacebookShareType.HotrodBought:
			return ServerData.ShareReward_HotrodBought;
		case eFacebookShareType.HummerBought:
			return ServerData.ShareReward_HummerBought;
		case eFacebookShareType.SlicerBought:
			return ServerData.ShareReward_SlicerBought;
		case eFacebookShareType.InterceptorBought:
			return ServerData.ShareReward_InterceptorBought;
		case eFacebookShareType.NightscreamBought:
			return ServerData.ShareReward_NightscreamBought;
		case eFacebookShareType.CityBought:
			return ServerData.ShareReward_CityBought;
		case eFacebookShareType.WastelandBought:
			return ServerData.ShareReward_WastelandBought;
		case eFacebookShareType.TundraBought:
			return ServerData.ShareReward_TundraBought;
		case eFacebookShareType.levelUp:
			// The level bonus grows in steps of four levels through integer division: at level 9,
			// 9 / 4 is 2, so the reward is tripled.
			return ServerData.ShareReward_levelUp * (1 + CGame.Instance.player.level / 4);
		case eFacebookShareType.bestCombo:
			return ServerData.ShareReward_bestCombo;
		case eFacebookShareType.bestKill:
			return ServerData.ShareReward_bestKill;
		case eFacebookShareType.bestDistance:
			return ServerData.ShareReward_bestDistance;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Each vehicle array holds three upgrade levels: index 0 engine, 1 armor, 2 fuel. Each weapon
	/// array holds a single magazine upgrade level.
	/// </summary>
	public Dictionary<Vehicle.eVehicleID, int[]> ownedVehicles = new Dictionary<Vehicle.eVehicleID, int[]>();
	public Dictionary<Weapon.eWeaponID, int[]> ownedWeapons = new Dictionary<Weapon.eWeaponID, int[]>();
	/// <summary>
	/// Map id to owned flag, saved as "1" or "0" pairs under "OM".
	/// </summary>
	public Dictionary<Map.eMapId, bool> ownedMaps = new Dictionary<Map.eMapId, bool>();

	/// <summary>
	/// Mission progress, written into the profile as-is under "MD". A cloud merge replaces it only
	/// when the cloud level is higher.
	/// </summary>
	public Hashtable MissionData = new Hashtable();
	
	public Action OnValueChange;
	
	public Player()
	{
		// Loading in the constructor means a new Player already holds saved or default values and
		// may have hooked itself to cloud data arrival.
		LoadData();
	}
	
	public int Level{
		get{
			return level;
		} set{
			level = value;
			// The level setter refreshes the results and pause screens before saving, so those
			// screens must already exist when Level is assigned.
			CGame.menuLayer.RefreshResultsGUILevel();
			CGame.menuLayer.RefreshResults1GUILevel();
			CGame.popupLayer.ReInitPauseGUI();
			SaveData();
		}
	
	}
	
	public int Cash{
		get{
			return cash;
		} set{
			// Cash changes refresh both cash displays, then rewrite the whole local profile.
			cash = value;
			CGame.menuLayer.RefreshUserCashInfoGUI();
			CGame.popupLayer.RefreshUserCashInfoGUI();
			SaveData();
		}
	
	}
	
	public int HiScore{
		get{
			return hiScore;
		} set{
			hiScore = value;
			SaveData();
		}
	
	}
	
	public int DistanceRecord{
		get{
			return distanceRecord;
		} set{
			distanceRecord = value;
			SaveData();
		}
	
	}
	
	public int DrivenDistance{
		get{
			return drivenDistance;
		} set{
			drivenDistance = value;
			SaveData();
		}
	
	}
	
	public int ZombiesKilled{
		get{
			return zombiesKilled;
		} set{
			zombiesKilled = value;
			SaveData();
		}
	
	}

	public int ZombiesKilledInOneRunMax{
		get{
			return zombiesKilledInOneRunMax;
		} set{
			zombiesKilledInOneRunMax = value;
			SaveData();
		}
	
	}

	public int ComboMax{
		get{
			return comboMax;
		} set{
			comboMax = value;
			SaveData();
		}
	
	}
	
	public int Day{
		get{
			return day;
		} set{
			day = value;
			// Any assignment to Day, even of the same value, advances both modify-day counters by
			// one.
			elapsedCarModifyDay++;
			elapsedWeaponModifyDay++;
			SaveData();
		}
	}
	
	public Vehicle.eVehicleID SelectedVehicleID{
		get{
			return selectedVehicleId;
		} set{
			selectedVehicleId = value;
			SaveData();
		}
	}
	
	public Weapon.eWeaponID SelectedWeaponID{
		get{
			return selectedWeaponId;
		} set{
			selectedWeaponId = value;
			SaveData();
		}
	}

	public bool IsMusicEnabled{
		get{
			return isMusicEnabled;
		} set{
			isMusicEnabled = value;
			SaveData();
		}
	}

	public bool IsVoiceEnabled{
		get{
			return isVoiceEnabled;
		} set{
			isVoiceEnabled = value;
			SaveData();
		}
	}

	public bool IsBloodEnabled{
		get{
			return isBloodEnabled;
		} set{
			isBloodEnabled = value;
			SaveData();
		}
	}
	
	public bool Is18Checked{
		get{
			return is18Checked;
		} set{
			is18Checked = value;
			SaveData();
		}
	}

	public GfxSettings.eQualityDetail Quality{
		get{
			return quality;
		} set{
			quality = value;
			SaveData();
		}
	}

	public GfxSettings.eControl Control{
		get{
			return control;
		} set{
			control = value;
			SaveData();
		}
	}

	public bool Has_IAP_UnlockedAllItem{
		get{
			return has_IAP_UnlockedAllItem;
		} set{
			has_IAP_UnlockedAllItem = value;
			SaveData();
		}
	}

	public bool Has_IAP_DoubleCoins{
		get{
			return has_IAP_DoubleCoins;
		} set{
			has_IAP_DoubleCoins = value;
			SaveData();
		}
	}

	public bool Has_IAP_EnergyMultiplier{
		get{
			return has_IAP_EnergyMultiplier;
		} set{
			has_IAP_EnergyMultiplier = value;
			SaveData();
		}
	}

	public bool Has_IAP_GoPremium{
		get{
			return has_IAP_GoPremium;
		} set{
			has_IAP_GoPremium = value;
			SaveData();
		}
	}

	public bool IsFreeEnergieRefillUsed{
		get{
			return is_free_energie_refill_used;
		} set{
			is_free_energie_refill_used = value;
			SaveData();
		}
	}


	public string Version{
		get{
			return version;
		} set{
			version = value;
			SaveData();
		}
	}

	public Map.eMapId MapId{
		get{
			return mapId;
		} set{
			mapId = value;
			SaveData();
		}
	}


	/// <summary>
	/// Resolves the map object for the saved MapId on every read; nothing is cached.
	/// </summary>
	public Map ActualMap{
		get{
			return Map.GetMap(MapId);
		}
	}
	
	public int TutorialState{
		get{
			return tutorialState;
		} set{
			tutorialState = value;
			SaveData();
		}
	
	}
	
	public bool IngameTutorialStart{
		get{
			// True only when the start bit is set in the shared bit field. The other flag
			// properties below follow the same pattern with their own bit.
			return (ingameTutorialValue & (int)(eTutorialFlags.start)) == (int)(eTutorialFlags.start);
		} set{
			// Setting true ORs the bit in, and false clears it with AND NOT, leaving other flags
			// untouched: 5 with start cleared becomes 4.
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.start) : ingameTutorialValue & ~(int)(eTutorialFlags.start);
			SaveData();}
	}
	
	public bool IngameTutorialCrash{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.crash)) == (int)(eTutorialFlags.crash);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.crash) : ingameTutorialValue & ~(int)(eTutorialFlags.crash);
			SaveData();}
	}
	
	public bool IngameTutorialCombo{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.combo)) == (int)(eTutorialFlags.combo);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.combo) : ingameTutorialValue & ~(int)(eTutorialFlags.combo);
			SaveData();}
	}
	
	public bool IngameTutorialJumper{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.jumper)) == (int)(eTutorialFlags.jumper);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.jumper) : ingameTutorialValue & ~(int)(eTutorialFlags.jumper);
			SaveData();}
	}
	
	public bool IngameTutorialLoseKey{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.losekey)) == (int)(eTutorialFlags.losekey);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.losekey) : ingameTutorialValue & ~(int)(eTutorialFlags.losekey);
			SaveData();}
	}
	
	public bool IngameTutorialSteering{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.steering)) == (int)(eTutorialFlags.steering);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.steering) : ingameTutorialValue & ~(int)(eTutorialFlags.steering);
			SaveData();}
	}
	
	public bool IngameTutorialBeastMode{
		get{
			return (ingameTutorialValue & (int)(eTutorialFlags.beastmode)) == (int)(eTutorialFlags.beastmode);
		} set{
			ingameTutorialValue = value == true ? ingameTutorialValue | (int)(eTutorialFlags.beastmode) : ingameTutorialValue & ~(int)(eTutorialFlags.beastmode);
			SaveData();}
	}
	
	public int NeedTripleKeyNotification{
		get{
			return needTripleKeyNotification;
		} set{
			needTripleKeyNotification = value;
			SaveData();
		}
	
	}
	
	public int NeedGoPremiumNotification{
		get{
			return needGoPremiumNotification;
		} set{
			needGoPremiumNotification = value;
			SaveData();
		}
	
	}
	
	public int ElapsedCarModifyDay{
		get{
			return elapsedCarModifyDay;
		} set{
			elapsedCarModifyDay = value;
			SaveData();
		}
	
	}
	
	public int ElapsedWeaponModifyDay{
		get{
			return elapsedWeaponModifyDay;
		} set{
			elapsedWeaponModifyDay = value;
			SaveData();
		}
	
	}
	
	public bool IsFacebookLiked{
		get{
			return isFacebookLiked;
		} set{
			isFacebookLiked = value;
			SaveData();
		}
	
	}
	
	public static int GetRewardCoinOnLevel(int newLevel)
	{
		// Linear reward: reaching level 4 gives 1200 coins.
		return 300 * newLevel;
	}
	
	
	public List<Score> GetLeaderboardScores()
	{
		return new List<Score>();
	}
	
	public void ConsumeEnergy(int amount)
	{
		// The recharge timer starts only when spending from a full meter. Spending from a partly
		// drained meter keeps the timer already running.
		if(energy == GetMaxEnergy()) //Starting consume from full energy
			rechargeEndTime = DateTime.Now.AddSeconds(ENERGY_RECHARGE_TIME);
		
		// The amount is subtracted with no lower clamp here.
		energy -= amount;

		// Set notification when the energy is runned out for the first time;
		if(energy <= 0 && needTripleKeyNotification == 0)
			needTripleKeyNotification = 1;
		
		// SaveData also stores energy and rechargeEndTime in their separate PlayerPrefs keys.
		SaveData();
	}
	
	public int GetEnergy()
	{
		return energy;
	}
	
	public int GetMaxEnergy()
	{
		// 5 normally, 15 with the energy multiplier purchase.
		return MAX_ENERGY * (Has_IAP_EnergyMultiplier ? ENERGY_IAP_MULTIPLIER : 1);
	}
	
	public double GetRechargeCountdown()
	{
		// Returns the seconds left until rechargeEndTime, measured against local DateTime.Now. The
		// result is negative once that moment has passed.
		TimeSpan endTime = TimeSpan.FromTicks(rechargeEndTime.Ticks);
		return endTime.Subtract(TimeSpan.FromTicks(DateTime.Now.Ticks)).TotalSeconds;
	}
	
	public void UpdateEnergy()
	{
		// Clamps energy down to the current maximum first, for example 15 down to 5 when the
		// maximum is 5.
		energy = Math.Min(energy, GetMaxEnergy());
		// RecalculateEnergy runs only when energy is below maximum and the timer has run out.
		if(energy < GetMaxEnergy() && GetRechargeCountdown() <= 0)
			RecalculateEnergy();
	}
	
	/// <summary>
	/// Restores energy to full
	/// </summary>
	public void FullRechargeEnergy()
	{
		// Setting rechargeEndTime to now leaves no pending point; the next ConsumeEnergy from full
		// starts a new timer.
		energy = GetMaxEnergy();
		rechargeEndTime = DateTime.Now;
		SaveData();
	}
	
	public void RecalculateEnergy()
	{
		// Adds one point per elapsed 600-second slot until the timer lies in the future or energy
		// is full. For energy 2 of 5 with the end time 1500 s past: 3 (end at -900), 4 (-300), 5
		// (+300), then the loop stops at maximum.
		while( GetRechargeCountdown() <= 0 && energy < GetMaxEnergy())
		{
			energy++;
			// Advancing from the old end time, not from now, keeps partial progress toward the
			// next point.
			rechargeEndTime = rechargeEndTime.AddSeconds(ENERGY_RECHARGE_TIME);
			// Saves after each point, so an interruption keeps what was already granted.
			SaveData();
		}
	}
	
	public bool BuyVehicle(Vehicle.eVehicleID id, eBuyType buyType = eBuyType.normal)
	{
	    // HasVehicle is true for every id while the unlock-all flag is set, so that flag blocks
	    // all buys.
	    if (HasVehicle(id))
	    {
	        Logger.Warning("Vehicle is already bought! (ItemID : " + id + ")");
	        return false;
	    }
	
		int price = 0;
		
		// Early purchase doubles the base price, and the two special offers apply
		// SPECIAL_OFFER_VALUE to the doubled or plain price. The int cast truncates the result.
		switch(buyType){
		case eBuyType.early:
			price = (Vehicle.vehicleParams[id]).price * 2;
			break;
		case eBuyType.special_offer_unlock_and_buy:
			price = (int)((Vehicle.vehicleParams[id]).price * 2 * SPECIAL_OFFER_VALUE);
			break;
		case eBuyType.special_offer_buy:
			price = (int)((Vehicle.vehicleParams[id]).price * SPECIAL_OFFER_VALUE);
			break;
		default:
			price = (Vehicle.vehicleParams[id]).price;
			break;
		}
	    
	    if (cash < price)
	    {
	        Logger.Warning("Not enough cash to buy vehicle! (ItemID : " + id + ")");
	        return false;
	    }

	    elapsedCarModifyDay = 0;
	
	    // A new vehicle starts with engine, armor and fuel all at upgrade 0. The Add happens
	    // before the cash is deducted, and both happen only after the cash check passes.
	    ownedVehicles.Add(id, new int[3]);
	    // Going through the Cash setter refreshes the cash displays and saves locally; the next
	    // call uploads the cloud copy.
	    Cash -= price;
	    PluginManager.core.SaveCloudData(GetSaveDataStr());
		// Normal buys log CarBought, early and unlock-and-buy offers log CarBoughtOnWeekly, and
		// special_offer_buy logs no event.
		if(buyType==eBuyType.normal)
			PluginManager.analytics.TrackEvent(eEvent.CarBought, new Dictionary<string, string>{{"value", id.ToString()}});
		else if(buyType!=eBuyType.special_offer_buy)
			PluginManager.analytics.TrackEvent(eEvent.CarBoughtOnWeekly, new Dictionary<string, string>{{"value", id.ToString()}});
	    return true;
	}
	
	public bool UpgradeVehicle(Vehicle.eVehicleID id, int n)
	{
		// HasVehicle also accepts every id under unlock-all, which is why the entry may still need
		// creating below.
		if (HasVehicle(id) == false)
		{
	        Logger.Warning("Vehicle is not owned! (ItemID : " + id + ")");
	        return false;
		}
		// Unlock-all owns every vehicle: one not bought yet starts its upgrades here.
		if (!ownedVehicles.ContainsKey(id))
			ownedVehicles.Add(id, new int[3]);
		
		// n indexes the three-slot array, so it must be 0, 1 or 2.
		int currentUpgradeLevel = ownedVehicles[id][n];
		
		if (currentUpgradeLevel == Vehicle.MAX_VEHICLE_UPGRADE)
	    {
	        Logger.Warning("Vehicle upgrade is already on max! (ItemID : " + id + ")");
	        return false;
	    }
	    
	    int price = 0;
	    // 0 prices the engine and 1 the armor; any other n prices fuel. The current level indexes
	    // the price table, so level 2 buys the step priced at entry 2.
	    if (n == 0)
	    {
	    	price = Vehicle.vehicleParams[id].price_engine[currentUpgradeLevel];
	    }
	    else if (n == 1)
	    {
	    	price = Vehicle.vehicleParams[id].price_armor[currentUpgradeLevel];
	    }
	    else
	    {
	    	price = Vehicle.vehicleParams[id].price_fuel[currentUpgradeLevel];
	    }
	    
	    if (cash < price)
	    {
	        Logger.Warning("Not enough cash to buy vehicle upgrade! (ItemID : " + id + ")");
	        CGame.popupLayer.ShowNotEnoughMoneyGUI();
	        return false;
	    }
	    elapsedCarModifyDay = 0;

	    // The level is raised before Cash is set, so the save inside the Cash setter already
	    // includes it.
	    ownedVehicles[id][n]++;
	    Cash -= price;
	   	
	    // Check for achievments
	   	if(ownedVehicles[id][1] == Vehicle.MAX_VEHICLE_UPGRADE 
	   		&& ownedVehicles[id][2] == Vehicle.MAX_VEHICLE_UPGRADE)
	   		PluginManager.social.ReportAchievement(eAchievement.UpgradeMaximum, 100f);
	   		
	    // Uploads the reduced profile after each successful upgrade.
	    PluginManager.core.SaveCloudData(GetSaveDataStr());
		return true;
	}
	
	public int GetVehicleUpgrade(Vehicle.eVehicleID id, int n)
	{
		// A vehicle with no entry, including one held only through unlock-all and never upgraded,
		// reports level 0.
		if (ownedVehicles.ContainsKey(id))
			return ownedVehicles[id][n];
		
		return 0;
	}
	
	public bool HasVehicle(Vehicle.eVehicleID id)
	{
		// Owning through unlock-all needs no dictionary entry, so callers must not assume
		// ownedVehicles contains every vehicle HasVehicle accepts.
		return Has_IAP_UnlockedAllItem || ownedVehicles.ContainsKey(id);
	}
	
	public bool BuyWeapon(Weapon.eWeaponID id)
	{
	    if (HasWeapon(id))
	    {
	        Logger.Warning("Weapon is already bought! (ItemID : " + id + ")");
	        return false;
	    }
	    
	    // Weapons have a single price with no early or offer variants.
	    int price = (Weapon.weaponParams[id]).price;

	    if (cash < price)
	    {
	        Logger.Warning("Not enough cash to upgrade weapon! (ItemID : " + id + ")");
	        return false;
	    }
	    // Resets the weapon modify-day counter, as UpgradeWeapon does.
	    elapsedWeaponModifyDay = 0;

	    ownedWeapons.Add(id, new int[1]);
	    Cash -= price;
	    PluginManager.core.SaveCloudData(GetSaveDataStr());
	    return true;
	}
	
	public bool UpgradeWeapon(Weapon.eWeaponID id)
	{
		// The caller must own the weapon: the dictionary lookup here has no guard.
		int currentUpgradeLevel = ownedWeapons[id][0];
		
		if (currentUpgradeLevel == Weapon.MAX_WEAPON_UPGRADE)
	    {
	        Logger.Warning("Weapon upgrade is already on max! (ItemID : " + id + ")");
	        return false;
	    }
	    
	    // The magazine price is indexed by the current level, so level 0 pays entry 0 for the step
	    // to level 1.
	    int price = (Weapon.weaponParams[id]).magazinePrices[currentUpgradeLevel];

	    if (cash < price)
	    {
	        Logger.Warning("Not enough cash to upgrade Weapon! (ItemID : " + id + ")");
	        CGame.popupLayer.ShowNotEnoughMoneyGUI();
	        return false;
	    }
	    elapsedWeaponModifyDay = 0;

	    ownedWeapons[id][0]++;
	    Cash -= price;
	    PluginManager.core.SaveCloudData(GetSaveDataStr());
	    return true;
	}
	
	public int GetWeaponUpgrade(Weapon.eWeaponID id)
	{
		// None is the selected id when no weapon is chosen, and it reports level 0.
		if (id == Weapon.eWeaponID.None)
			return 0;
		
		if (ownedWeapons.ContainsKey(id))
			return ownedWeapons[id][0];
		
		return 0;
	}
	
	public bool HasWeapon(Weapon.eWeaponID id)
	{
		// Only the dictionary counts here; the unlock-all flag does not make weapons owned.
		return ownedWeapons.ContainsKey(id);
	}
	
	public void RefreshUnlockedWeapons()
	{
		// Covers weapon ids 1 to 4 and grants each one whose unlockLevel is at or below the
		// current level, at upgrade 0. It does not save; the next SaveData persists the additions.
		for (int i=1; i<5; i++)
		{
			if ((ownedWeapons.ContainsKey((Weapon.eWeaponID) i) == false) && 
				Weapon.weaponParams[(Weapon.eWeaponID) i].unlockLevel <= level)
			{
				ownedWeapons.Add((Weapon.eWeaponID) i, new int[1]);
			}
		}
	}
	
	/// <summary>
	/// Check for available weapon upgrades with car and weapon id, 1 car part and 1 weapon upgrade can increase value.
	/// </summary>
	public int GetAvailableUpgradeCount()
	{
		int count = 0;
		
		// Only armor (1) and fuel (2) are counted for the selected vehicle; the engine is not. The
		// result therefore ranges from 0 to 3.
		int carArmorUpgradeLevel = GetVehicleUpgrade(SelectedVehicleID, 1);
		int carFuelUpgradeLevel = GetVehicleUpgrade(SelectedVehicleID, 2);
    	
		// Each upgrade counts only when a next price exists and is within current cash; a level
		// equal to the table length means fully upgraded.
		Vehicle.VehicleParams paramsCar = Vehicle.vehicleParams[SelectedVehicleID];
		if (SelectedVehicleID != Vehicle.eVehicleID.None && paramsCar != null && paramsCar.price_armor.Length > carArmorUpgradeLevel && paramsCar.price_armor[carArmorUpgradeLevel] <= Cash)
    	{
    		count++;
    	}
    	
		if (SelectedVehicleID != Vehicle.eVehicleID.None && paramsCar != null && paramsCar.price_fuel.Length > carFuelUpgradeLevel && paramsCar.price_fuel[carFuelUpgradeLevel] <= Cash)
    	{
    		count++;
    	}
    	
    	// The weapon level is read through the game's shared player instance, not directly through
    	// this object.
    	int weaponUpgradeLevel = CGame.Instance.player.GetWeaponUpgrade(SelectedWeaponID);
    	Weapon.WeaponParams paramsWeapon = Weapon.weaponParams[SelectedWeaponID];
    	if (SelectedWeaponID != Weapon.eWeaponID.None && paramsWeapon != null && paramsWeapon.magazinePrices.Length > weaponUpgradeLevel && paramsWeapon.magazinePrices[weaponUpgradeLevel] <= Cash)
    	{
    		count++;
    	}
    	
		return count;
	}
	
	/// <summary>
	/// Check for avalible weapon upgrades with only weapon id, a weapon upgrade can increase value.
	/// </summary>
	public int GetWeaponUpgradeCount()
	{
		int count = 0;
		// Counts every real weapon with an affordable next step: the purchase price if unowned, or
		// the next magazine price if below MAX_WEAPON_UPGRADE.
		foreach(Weapon.WeaponParams wp in Weapon.weaponParams.Values)
		{
			if (wp != null && wp.ID != Weapon.eWeaponID.None)
			{
				if (HasWeapon(wp.ID) == false)
				{
					if (wp.price <= Cash)
					{
						count++;
					}
				}
				else
				{
					int weaponUpgradeLevel = GetWeaponUpgrade(wp.ID); 
					// The max check runs first so the price lookup never indexes past the last
					// upgrade.
					if (weaponUpgradeLevel < Weapon.MAX_WEAPON_UPGRADE && wp.magazinePrices[weaponUpgradeLevel] <= Cash)
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Writes default values straight into the fields, so no setter side effects run, then saves
	/// once at the end. Mission save data is cleared first.
	/// </summary>
	public void ResetData()
	{
		Logger.Log("Set default player data");
		Missions.ClearSaveData();
		// Starting balance for a new profile.
		cash = 5200;
		level = 1;

		hiScore = 0;
		distanceRecord = 0;
		drivenDistance = 0;
		zombiesKilled = 0;
		zombiesKilledInOneRunMax = 0;
		comboMax = 0;
		day = 0;
		isMusicEnabled = true;
		isVoiceEnabled = true;
		isBloodEnabled = true;
		is18Checked = false;

		has_IAP_DoubleCoins = false;
		has_IAP_UnlockedAllItem = false;
		has_IAP_EnergyMultiplier = false;
		has_IAP_GoPremium = false;
		is_free_energie_refill_used = false;
		
		version = "1.0";
		
		selectedVehicleId = Vehicle.eVehicleID.OldCar;
		selectedWeaponId = Weapon.eWeaponID.None;
		// A new list replaces the old one rather than clearing it.
		selectedPerkItemIds = new List<PerkItem.eID>();
		
		ownedVehicles.Clear();
		ownedWeapons.Clear();
		
		ownedMaps.Clear();

		quality = GfxSettings.eQualityDetail.high;
		control = GfxSettings.eControl.push;
		// A reset profile starts on the city map, while the field initializer says desert; the
		// reset value wins whenever ResetData runs.
		mapId = Map.eMapId.city;
		
		tutorialState = 0;
		ingameTutorialValue = 0;
		needTripleKeyNotification = 0;
		needGoPremiumNotification = 0;
		elapsedCarModifyDay = 0;
		elapsedWeaponModifyDay = 0;
		isFacebookLiked = false;
		
		// MAX_ENERGY equals GetMaxEnergy here because the multiplier flag was just cleared.
		energy = MAX_ENERGY;
		// An end time of now means the meter is full with no timer running.
		rechargeEndTime = DateTime.Now;

		SaveData();
	}
	
	/// <summary>
	/// Reads the profile for the current account and applies each field that is present. Missing
	/// keys leave the field at its initializer or default value, since ResetData is not called on
	/// this path.
	/// </summary>
	public void LoadData()
	{
		// Signed-in non-guest users get their own key, "PlayerData" plus the user id; others share
		// the plain "PlayerData" key. SaveData builds the same key and must stay in step with
		// this.
		string key = "PlayerData" + (KongregateAPI.isConnected && !KongregateAPI.isGuest ? KongregateAPI.UserId : string.Empty); 
		
		string _data =  PlayerPrefs.GetString(key ,string.Empty);
	
		// Having no stored profile means a first run: defaults are saved, then cloud data is
		// merged if already available.
		if(_data == string.Empty) {
			ResetData();
			
			// Merges at once when the core plugin already holds non-empty cloud data. Otherwise it
			// subscribes MergeData only if no handler is attached yet, so LoadData never stacks
			// handlers.
			if(PluginManager.core != null && PluginManager.core.GetCloudData() != null && PluginManager.core.GetCloudData() != string.Empty)
				MergeData(PluginManager.core.GetCloudData());
			else if(PluginManager.core != null && PluginManager.core.OnCloudDataArrived == null)
				PluginManager.core.OnCloudDataArrived += MergeData;
				
			return;
		}
		
		Logger.Log("Player data loaded! (Data : " + _data + ")");
		Hashtable playerData = null;
		// Tries the encrypted format first. If the decrypted text does not decode to a JSON
		// object, the raw string is parsed as plain JSON instead, so unencrypted profiles still
		// load.
		object obj = MiniJSON.JsonDecode(RC4.Decrypt("SAVE_DATA_KEY_PLACEHOLDER", _data));
		
		if(obj is Hashtable)
		{
			//Data was encoded!
		}
		else
		{
			obj = MiniJSON.JsonDecode(_data);
			//Data was not encoded!
		}
		
		playerData = obj as Hashtable;
		
		// Every field is optional and stored as a string, so each is parsed with int.Parse. 0 and
		// 1 strings become the booleans.
		if(playerData["MD"] != null)
			MissionData = (Hashtable)playerData["MD"];
		
		if(playerData["L"] != null)
			level = int.Parse(playerData["L"].ToString());
			
		if(playerData["C"] != null)
			cash = int.Parse(playerData["C"].ToString());
			
		if(playerData["BS"] != null)
			hiScore = int.Parse(playerData["BS"].ToString());
			
		if(playerData["DR"] != null)
			distanceRecord = int.Parse(playerData["DR"].ToString());
			
		if(playerData["SV_Id"] != null)
			selectedVehicleId = (Vehicle.eVehicleID)(int.Parse(playerData["SV_Id"].ToString()));
		
		if(playerData["SW_Id"] != null)
			selectedWeaponId = (Weapon.eWeaponID)(int.Parse(playerData["SW_Id"].ToString()));
		
		// Cleared before reading so perks from an earlier load never remain.
		selectedPerkItemIds.Clear();
		if(playerData["SPI_Ids"] != null)
		{
			ArrayList typeList = playerData["SPI_Ids"] as ArrayList;
			
			foreach (object type in typeList)
			{
				selectedPerkItemIds.Add((PerkItem.eID)(int.Parse(type.ToString())));
			}
		}
		
		if(playerData["DD"] != null)
			drivenDistance = int.Parse(playerData["DD"].ToString());
			
		if(playerData["ZK"] != null)
			zombiesKilled = int.Parse(playerData["ZK"].ToString());
			
		if(playerData["ZK1RM"] != null)
			zombiesKilledInOneRunMax = int.Parse(playerData["ZK1RM"].ToString());
			
		if(playerData["CM"] != null)
			comboMax = int.Parse(playerData["CM"].ToString());
			
		if(playerData["D"] != null)
			day = int.Parse(playerData["D"].ToString());
		
		if(playerData["IME"] != null)
			isMusicEnabled = int.Parse(playerData["IME"].ToString()) == 1 ? true : false;
		
		if(playerData["IVE"] != null)
			isVoiceEnabled = int.Parse(playerData["IVE"].ToString()) == 1 ? true : false;
		
		if(playerData["IBE"] != null)
			isBloodEnabled = int.Parse(playerData["IBE"].ToString()) == 1 ? true : false;
		
		if(playerData["I18C"] != null)
			is18Checked = int.Parse(playerData["I18C"].ToString()) == 1 ? true : false;

		if(playerData["HDC"] != null)
			has_IAP_DoubleCoins = int.Parse(playerData["HDC"].ToString()) == 1 ? true : false;
		
		if(playerData["HUAI"] != null)
			has_IAP_UnlockedAllItem = int.Parse(playerData["HUAI"].ToString()) == 1 ? true : false;

		if(playerData["HGP"] != null)
			has_IAP_GoPremium = int.Parse(playerData["HGP"].ToString()) == 1 ? true : false;

		if(playerData["FERU"] != null)
			is_free_energie_refill_used = int.Parse(playerData["FERU"].ToString()) == 1 ? true : false;

		if(playerData["Ver"] != null)
			version = playerData["Ver"].ToString();

		if(playerData["Q"] != null)
			quality = (GfxSettings.eQualityDetail)(int.Parse(playerData["Q"].ToString()));
			
		if(playerData["Ctrl"] != null)
			control = (GfxSettings.eControl)(int.Parse(playerData["Ctrl"].ToString()));
			
		if(playerData["MapId"] != null)
			mapId = (Map.eMapId)(int.Parse(playerData["MapId"].ToString()));
			
		if(playerData["TS"] != null)
			tutorialState = int.Parse(playerData["TS"].ToString());
		
		ownedVehicles.Clear();
		if(playerData["OV"] != null)
		{
			ArrayList typeList = playerData["OV"] as ArrayList;
			
			foreach (object type in typeList)
			{
				ArrayList typeData = type as ArrayList;
				
				// Each vehicle entry is a four-item list: id, then engine, armor and fuel levels.
				ownedVehicles.Add((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())),new int[3]{int.Parse(typeData[1].ToString()),int.Parse(typeData[2].ToString()),int.Parse(typeData[3].ToString())});
				
			}
		}
		
		ownedWeapons.Clear();
		if(playerData["OW"] != null)
		{
			ArrayList typeList = playerData["OW"] as ArrayList;
			
			foreach (object type in typeList)
			{
				ArrayList typeData = type as ArrayList;
				
				// Each weapon entry is a two-item list: id and magazine level.
				ownedWeapons.Add((Weapon.eWeaponID)(int.Parse(typeData[0].ToString())),new int[1]{int.Parse(typeData[1].ToString())});
			}
		}
	
		ownedMaps.Clear();
		if(playerData["OM"] != null)
		{
			ArrayList typeList = playerData["OM"] as ArrayList;
			
			foreach (object type in typeList)
			{
				ArrayList typeData = type as ArrayList;
				
				// Each map entry is id and "1" or "0".
				ownedMaps.Add((Map.eMapId)(int.Parse(typeData[0].ToString())), typeData[1].ToString() == "1");
			}
		}

		//Check if the user have the weapon that he selected
		if(!HasWeapon(selectedWeaponId))
			selectedWeaponId = Weapon.eWeaponID.None;
		
		// The energy multiplier flag is read before energy, so the default capacity for a missing
		// "EY" key already includes the multiplier.
		if(playerData["HEM"] != null)
			has_IAP_EnergyMultiplier = int.Parse(playerData["HEM"].ToString()) == 1 ? true : false;
		
		// Energy and its timer live in their own PlayerPrefs keys, not in the per-user profile.
		energy = PlayerPrefs.GetInt("EY",  GetMaxEnergy());
		// A missing "RET" gives tick 0, a moment far in the past, so RecalculateEnergy below fills
		// the meter to maximum.
		rechargeEndTime = new DateTime(long.Parse(PlayerPrefs.GetString("RET",  "0")));
		
		if(playerData["ITV"] != null)
			ingameTutorialValue = int.Parse(playerData["ITV"].ToString());
		
		if(playerData["NTK"] != null)
			needTripleKeyNotification = int.Parse(playerData["NTK"].ToString());
		
		if(playerData["NGP"] != null)
			needGoPremiumNotification = int.Parse(playerData["NGP"].ToString());

		if(playerData["CMY"] != null)
			elapsedCarModifyDay = int.Parse(playerData["CMY"].ToString());

		if(playerData["WMY"] != null)
			elapsedWeaponModifyDay = int.Parse(playerData["WMY"].ToString());
			
		if(playerData["IFL"] != null)
			isFacebookLiked = int.Parse(playerData["IFL"].ToString()) == 1 ? true : false;

		// Going through the TutorialState property saves the profile immediately.
		if(tutorialState == 0 && ownedVehicles.Count > 0)
			TutorialState +=1;
			
		// Guarantees the notification value is at least 1 after every load.
		if(needGoPremiumNotification <= 0)
			needGoPremiumNotification = 1;
			
		// Grants the energy earned while the game was closed.
		RecalculateEnergy();
			
		//Load saved data from cloud and check it is newer or not
		if(PluginManager.core != null && PluginManager.core.GetCloudData() != null && PluginManager.core.GetCloudData() != string.Empty)
			MergeData(PluginManager.core.GetCloudData());
		else if(PluginManager.core != null && PluginManager.core.OnCloudDataArrived == null)
			PluginManager.core.OnCloudDataArrived += MergeData;
	}
	
	/// <summary>
	/// Acts on the "CloudEnabled" preference. Unset (-1) shows the cloud choice popup and merges
	/// nothing, 0 skips merging, and any other value merges.
	/// </summary>
	public void MergeData(string cloudData)
	{
		int cloudEnabled = PlayerPrefs.GetInt ("CloudEnabled", -1);
		UnityEngine.Debug.Log("CLOUD STATE: "+cloudEnabled);
		switch(cloudEnabled)
		{
			case -1:
				CGame.Instance.StartCoroutine(CGame.popupLayer.ShowCheckCloudGUI());
				break;
			case 0:
				break;
			default:
				//Determine if the local data changed on cloud merge
				string oldDataStr	= MiniJSON.JsonEncode(ToHashtableSimple());
				bool dataChanged 	= false; 
				if(cloudData == null || cloudData == string.Empty)
				{
					UnityEngine.Debug.Log("NO CLOUD DATA");
					return;
				}
				Logger.Log("Cloud data loaded! (Data : " + cloudData + ")");
				Hashtable cloudPlayerData = MiniJSON.JsonDecode(cloudData) as Hashtable;
				
				int level_old = level;
				// Level, records and counters keep the larger of the local and cloud values. Cash,
				// selections and settings are never read from the cloud here.
				if(cloudPlayerData["L"] != null)
					level = Mathf.Max(level, int.Parse(cloudPlayerData["L"].ToString()));
				
				// Missions come from the cloud only when the cloud level is higher, and the whole
				// table is replaced rather than merged.
				if(level_old < level)
					MissionData = (Hashtable)cloudPlayerData["MD"];
					
				if(cloudPlayerData["BS"] != null)
					hiScore = Mathf.Max(hiScore, int.Parse(cloudPlayerData["BS"].ToString()));
					
				if(cloudPlayerData["DR"] != null)
					distanceRecord = Mathf.Max(distanceRecord, int.Parse(cloudPlayerData["DR"].ToString()));
					
				if(cloudPlayerData["DD"] != null)
					drivenDistance = Mathf.Max(drivenDistance, int.Parse(cloudPlayerData["DD"].ToString()));
					
				if(cloudPlayerData["ZK"] != null)
					zombiesKilled = Mathf.Max(zombiesKilled, int.Parse(cloudPlayerData["ZK"].ToString()));
					
				if(cloudPlayerData["ZK1RM"] != null)
					zombiesKilledInOneRunMax = Mathf.Max(zombiesKilledInOneRunMax, int.Parse(cloudPlayerData["ZK1RM"].ToString()));
					
				if(cloudPlayerData["CM"] != null)
					comboMax = Mathf.Max(comboMax, int.Parse(cloudPlayerData["CM"].ToString()));
					
				if(cloudPlayerData["D"] != null)
					day = Mathf.Max(day, int.Parse(cloudPlayerData["D"].ToString()));
					
				// Purchase and usage flags are ORed, so a flag set on either side stays set.
				if(cloudPlayerData["HDC"] != null)
					has_IAP_DoubleCoins = has_IAP_DoubleCoins || int.Parse(cloudPlayerData["HDC"].ToString()) == 1 ? true : false;
				
				if(cloudPlayerData["HUAI"] != null)
					has_IAP_UnlockedAllItem = has_IAP_UnlockedAllItem || int.Parse(cloudPlayerData["HUAI"].ToString()) == 1 ? true : false;

				if(cloudPlayerData["HGP"] != null)
					has_IAP_GoPremium = has_IAP_GoPremium || int.Parse(cloudPlayerData["HGP"].ToString()) == 1 ? true : false;

				if(cloudPlayerData["FERU"] != null)
					is_free_energie_refill_used = is_free_energie_refill_used || int.Parse(cloudPlayerData["FERU"].ToString()) == 1 ? true : false;

				if(cloudPlayerData["TS"] != null)
					tutorialState = Mathf.Max(tutorialState, int.Parse(cloudPlayerData["TS"].ToString()));
					
				// Vehicles are unioned. For a vehicle owned on both sides, each of the three
				// upgrade levels takes its own maximum, so local engine 3 and cloud engine 1 keep
				// 3.
				if(cloudPlayerData["OV"] != null)
				{
					ArrayList typeList = cloudPlayerData["OV"] as ArrayList;
					
					foreach (object type in typeList)
					{
						ArrayList typeData = type as ArrayList;
						
						if(ownedVehicles.ContainsKey(((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))))
						{
							ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][0] = Mathf.Max(ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][0],int.Parse(typeData[1].ToString()));
							ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][1] = Mathf.Max(ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][1],int.Parse(typeData[2].ToString()));
							ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][2] = Mathf.Max(ownedVehicles[((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())))][2],int.Parse(typeData[3].ToString()));
						}
						else
							ownedVehicles.Add((Vehicle.eVehicleID)(int.Parse(typeData[0].ToString())),new int[3]{int.Parse(typeData[1].ToString()),int.Parse(typeData[2].ToString()),int.Parse(typeData[3].ToString())});
					}
				}
				
				if(cloudPlayerData["OW"] != null)
				{
					ArrayList typeList = cloudPlayerData["OW"] as ArrayList;
					
					foreach (object type in typeList)
					{
						ArrayList typeData = type as ArrayList;
						
						if(ownedWeapons.ContainsKey((Weapon.eWeaponID)(int.Parse(typeData[0].ToString()))))
						{
							ownedWeapons[(Weapon.eWeaponID)(int.Parse(typeData[0].ToString()))][0] = Mathf.Max(ownedWeapons[(Weapon.eWeaponID)(int.Parse(typeData[0].ToString()))][0],int.Parse(typeData[1].ToString()));
						}
						else
							ownedWeapons.Add((Weapon.eWeaponID)(int.Parse(typeData[0].ToString())),new int[1]{int.Parse(typeData[1].ToString())});
					}
				}
				
				if(cloudPlayerData["OM"] != null)
				{
					ArrayList typeList = cloudPlayerData["OM"] as ArrayList;
					
					foreach (object type in typeList)
					{
						ArrayList typeData = type as ArrayList;
						
						// Maps are unioned, and a map owned on either side stays owned.
						if(ownedMaps.ContainsKey((Map.eMapId)(int.Parse(typeData[0].ToString()))))
						{
							ownedMaps[(Map.eMapId)(int.Parse(typeData[0].ToString()))] = ownedMaps[(Map.eMapId)(int.Parse(typeData[0].ToString()))] || typeData[1].ToString() == "1";
						}
						else
							ownedMaps.Add((Map.eMapId)(int.Parse(typeData[0].ToString())), typeData[1].ToString() == "1");
					}
				}
				
				if(cloudPlayerData["HEM"] != null)
					has_IAP_EnergyMultiplier = has_IAP_EnergyMultiplier || int.Parse(cloudPlayerData["HEM"].ToString()) == 1 ? true : false;
				
				//These values does not have to be up to date
				if(cloudPlayerData["ITV"] != null)
					ingameTutorialValue = Mathf.Max(ingameTutorialValue, int.Parse(cloudPlayerData["ITV"].ToString()));
					
				if(cloudPlayerData["NTK"] != null)
					needTripleKeyNotification = Mathf.Max(needTripleKeyNotification, int.Parse(cloudPlayerData["NTK"].ToString()));
					
				if(cloudPlayerData["NGP"] != null)
					needGoPremiumNotification = Mathf.Max(needGoPremiumNotification, int.Parse(cloudPlayerData["NGP"].ToString()));
					
				//These values does not have to be up to date
				if(cloudPlayerData["IFL"] != null)
					isFacebookLiked = isFacebookLiked || int.Parse(cloudPlayerData["IFL"].ToString()) == 1 ? true : false;
					
				// The same tutorial bump as in LoadData; going through the property saves
				// immediately.
				if(tutorialState == 0 && ownedVehicles.Count > 0)
					TutorialState +=1;
					
				// The merged flags may have raised the maximum energy, so earned points are
				// granted against the new capacity.
				RecalculateEnergy();
				
				// Uploads only when the merge changed the reduced profile. Merged fields are
				// otherwise set directly, so the local profile is saved only by calls such as
				// RecalculateEnergy or the TutorialState setter.
				dataChanged = oldDataStr != MiniJSON.JsonEncode(ToHashtableSimple());
				if(dataChanged)
					PluginManager.core.SaveCloudData(GetSaveDataStr());
					
				break;
		}
	}
	
	/// <summary>
	/// Writes the full profile, passed through RC4.Encrypt, under the per-user key, plus energy and
	/// its end time under the shared "EY" and "RET" keys.
	/// </summary>
	public void SaveData()
	{
		string data = MiniJSON.JsonEncode(ToHashtable());
		PlayerPrefs.SetString("PlayerData" + (KongregateAPI.isConnected && !KongregateAPI.isGuest ? KongregateAPI.UserId : string.Empty), RC4.Encrypt("SAVE_DATA_KEY_PLACEHOLDER", data)); //Encoded data
		PlayerPrefs.SetInt("EY", energy);
		PlayerPrefs.SetString("RET", rechargeEndTime.Ticks.ToString());
	}
	
	/// <summary>
	/// The cloud payload is the plain reduced JSON, with no encryption step.
	/// </summary>
	public string GetSaveDataStr()
	{
		return MiniJSON.JsonEncode(ToHashtableSimple());
	}
	
	/// <summary>
	/// Full local profile: all values are stored as strings, booleans as "1" or "0", and enums by
	/// their integer value. LoadData reads each key back.
	/// </summary>
	private Hashtable ToHashtable()
	{
		Hashtable hashtable = new Hashtable();
		
		hashtable.Add("L", level.ToString());
		hashtable.Add("C", cash.ToString());
		hashtable.Add("BS", hiScore.ToString());
		hashtable.Add("DR", distanceRecord.ToString());
		
		hashtable.Add("SV_Id", ((int)selectedVehicleId).ToString());
		hashtable.Add("SW_Id", ((int)selectedWeaponId).ToString());
		
		ArrayList spiList = new ArrayList();
		foreach (PerkItem.eID type in selectedPerkItemIds)
		{
			spiList.Add(((int)type).ToString());
		}
		hashtable.Add("SPI_Ids", spiList);
		
		hashtable.Add("DD", drivenDistance.ToString());
		hashtable.Add("ZK", zombiesKilled.ToString());
		hashtable.Add("ZK1RM", zombiesKilledInOneRunMax.ToString());
		hashtable.Add("CM", comboMax.ToString());
		hashtable.Add("D", day.ToString());
		
		hashtable.Add("IME", isMusicEnabled ? "1" : "0");
		hashtable.Add("IVE", isVoiceEnabled ? "1" : "0");
		hashtable.Add("IBE", isBloodEnabled ? "1" : "0");
		hashtable.Add("I18C", is18Checked ? "1" : "0");
		
		hashtable.Add("HEM", has_IAP_EnergyMultiplier ? "1" : "0");
		hashtable.Add("HDC", has_IAP_DoubleCoins ? "1" : "0");
		hashtable.Add("HUAI", has_IAP_UnlockedAllItem ? "1" : "0");
		hashtable.Add("HGP", has_IAP_GoPremium ? "1" : "0");
		hashtable.Add("FERU", is_free_energie_refill_used ? "1" : "0");
		
		hashtable.Add("Ver", version);
		hashtable.Add("Q", ((int)quality).ToString());
		hashtable.Add("Ctrl", ((int)control).ToString());
		hashtable.Add("MapId", ((int)mapId).ToString());
		hashtable.Add("TS", tutorialState.ToString());
		hashtable.Add("IFL", isFacebookLiked ? "1" : "0");
		
		// Vehicle entries are written as id, engine, armor and fuel, the order LoadData and
		// MergeData read.
		ArrayList ovList = new ArrayList();
		foreach (KeyValuePair<Vehicle.eVehicleID, int[]> pair in ownedVehicles)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value[0].ToString());
			owlist.Add(pair.Value[1].ToString());
			owlist.Add(pair.Value[2].ToString());
			ovList.Add(owlist);
		}
		hashtable.Add("OV", ovList);
		
		ArrayList owList = new ArrayList();
		foreach (KeyValuePair<Weapon.eWeaponID, int[]> pair in ownedWeapons)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value[0].ToString());
			owList.Add(owlist);
		}
		hashtable.Add("OW", owList);
		
		ArrayList omList = new ArrayList();
		foreach (KeyValuePair<Map.eMapId, bool> pair in ownedMaps)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value ? "1" : "0");
			omList.Add(owlist);
		}
		hashtable.Add("OM", omList);
		
		// MissionData goes in by reference, so the encoder serializes whatever it holds at the
		// moment of the call.
		hashtable.Add("MD", MissionData);
			
		hashtable.Add("ITV", ingameTutorialValue.ToString());
		hashtable.Add("NTK", needTripleKeyNotification.ToString());
		hashtable.Add("NGP", needGoPremiumNotification.ToString());
		hashtable.Add("CMY", elapsedCarModifyDay.ToString());
		hashtable.Add("WMY", elapsedWeaponModifyDay.ToString());
		return hashtable;
	}
	
	/// <summary>
	/// Cloud profile: the same keys as ToHashtable but without selections, perks, sound, blood, age
	/// and graphics or control settings. Neither table holds energy.
	/// </summary>
	private Hashtable ToHashtableSimple()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("L", level.ToString());
		hashtable.Add("C", cash.ToString());
		hashtable.Add("BS", hiScore.ToString());
		hashtable.Add("DR", distanceRecord.ToString());
		hashtable.Add("DD", drivenDistance.ToString());
		hashtable.Add("ZK", zombiesKilled.ToString());
		hashtable.Add("ZK1RM", zombiesKilledInOneRunMax.ToString());
		hashtable.Add("CM", comboMax.ToString());
		hashtable.Add("D", day.ToString());
		hashtable.Add("HEM", has_IAP_EnergyMultiplier ? "1" : "0");
		hashtable.Add("HDC", has_IAP_DoubleCoins ? "1" : "0");
		hashtable.Add("HUAI", has_IAP_UnlockedAllItem ? "1" : "0");
		hashtable.Add("HGP", has_IAP_GoPremium ? "1" : "0");
		hashtable.Add("FERU", is_free_energie_refill_used ? "1" : "0");
		hashtable.Add("Ver", version);
		hashtable.Add("MapId", ((int)mapId).ToString());
		
		ArrayList ovList = new ArrayList();
		foreach (KeyValuePair<Vehicle.eVehicleID, int[]> pair in ownedVehicles)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value[0].ToString());
			owlist.Add(pair.Value[1].ToString());
			owlist.Add(pair.Value[2].ToString());
			ovList.Add(owlist);
		}
		hashtable.Add("OV", ovList);
		
		ArrayList owList = new ArrayList();
		foreach (KeyValuePair<Weapon.eWeaponID, int[]> pair in ownedWeapons)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value[0].ToString());
			owList.Add(owlist);	
		}
		hashtable.Add("OW", owList);
		
		ArrayList omList = new ArrayList();
		foreach (KeyValuePair<Map.eMapId, bool> pair in ownedMaps)
		{
			ArrayList owlist = new ArrayList();
			owlist.Add(((int)pair.Key).ToString());
			owlist.Add(pair.Value ? "1" : "0");
			omList.Add(owlist);
		}
		hashtable.Add("OM", omList);
		
		hashtable.Add("MD", MissionData);
			
		hashtable.Add("ITV", ingameTutorialValue.ToString());
		hashtable.Add("NTK", needTripleKeyNotification.ToString());
		hashtable.Add("NGP", needGoPremiumNotification.ToString());
		hashtable.Add("IFL", isFacebookLiked ? "1" : "0");
		hashtable.Add("CMY", elapsedCarModifyDay.ToString());
		hashtable.Add("WMY", elapsedWeaponModifyDay.ToString());
		hashtable.Add("TS", tutorialState.ToString());
		return hashtable;
	}
	
	/// <summary>
	/// Picks how BuyVehicle prices a vehicle and which analytics event it logs.
	/// </summary>
	public enum eBuyType
	{
	    normal = 0,
		early = 1,
		special_offer_unlock_and_buy = 2,
		special_offer_buy = 3,
	}
}
