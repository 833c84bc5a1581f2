/*
 * Connects the app's lifecycle, scene switching, purchases and the gameplay camera. CGame is a
 * per-scene singleton: Awake rebuilds GUI layers and the player, and imports vehicle and road
 * prefabs from asset bundles into static caches once per process. Start and scene changes route
 * through OnLevelWasLoaded1, which picks the menu for the loaded scene. Purchase and login events
 * arrive as delegates that update player flags and refresh both GUI layers. CameraLogic runs one
 * of four camera modes in FixedUpdate, and CinematicArea triggers can switch it into cinematic
 * view for a timed shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGame : MonoBehaviour
{
	/// <summary>
	/// Values 0 to 4 match the scene build indices that ChangeScene loads and that
	/// OnLevelWasLoaded1 casts back from an int.
	/// </summary>
	public enum eApplicationLevels
	{
	    splash,
		garage,
		game_city,
		game_desert,
		game_winter,
	};
	
	public const string VERSION = "1.0";

	public const bool IsPatternTest = true;

	/// <summary>
	/// Static bundles that must be assigned before the first CGame.Awake, because the import
	/// methods read from them and then unload them.
	/// </summary>
	public static AssetBundle ab_vehicles;

	public static AssetBundle ab_maps;

	public static CGame Instance; // inst of class cgame
	
	private static bool _isPremium=false;
	public static bool HasEnergySystem {
	    get {
		_isPremium=false;
		_isPremium=true;
		
		return !(_isPremium ||
		       (Instance!=null &&
		       Instance.player!=null &&
		       (Instance.player.Has_IAP_EnergyMultiplier || Instance.player.Has_IAP_GoPremium)));
	    }
	}

	public static MenuLayer menuLayer; // gui menu
	/// <summary>
	/// Zero makes the garage scene open the main menu; any other value opens the garage screen and
	/// checks the daily bonus.
	/// </summary>
	public static int lastGarageMenu = 0;
	
	public static PopupLayer popupLayer; // gui popups
	
	public Light VehicleLight; // defined in inspector
	
	[System.NonSerialized]
	public float VehicleLightIntensity;
	
	public Camera GUICamera;
	
	public MenuLayer p_menuLayer; // defined in inspector // split the gui in garage menu and popups where needed
	public PopupLayer p_popupLayer; // defined in inspector

	/// <summary>
	/// Order matters: GetVehiclePrefab turns a vehicle id into an index into the list built from
	/// these names.
	/// </summary>
	private string[] vehiclePrefabNames = {"Vehicle_OldCar", "Vehicle_Jeep", "Vehicle_Buggy", "Vehicle_Hotrod", "Vehicle_Hummer", "Vehicle_Slicer", "Vehicle_TheMadness", "Vehicle_Agera"};

	/// <summary>
	/// Static, so the cache and its flag survive scene reloads and later CGame instances skip the
	/// import.
	/// </summary>
	private static List<Vehicle> vehicles = new List<Vehicle>();
	
	private static bool isVehiclesImported = false;
	
	private string[] mapNames = {"RoadType_Desert_Normal", "RoadType_Desert_Normal_2", "RoadType_Urban_Crater", "RoadType_Urban_Normal", "RoadType_Urban_Cross", "RoadType_Urban_Tunnel", "RoadType_Winter_Normal"};
	
	/// <summary>
	/// Keyed by map name; a name whose prefab had no Road maps to null.
	/// </summary>
	private static Dictionary<string,Road> roads = new Dictionary<string,Road>();
	
	private static bool isMapsImported = false;
	
	[System.NonSerialized]
	public Player player; // class defined in another file (each pversistent data thing)

	private void Awake()
	{
		// Clears static popup and layer registries left from the previous scene before this
		// scene's layers are created.
		PopupLayer.ACTIVE_Z = 0.0f;
		PopupLayer.popups.Clear();
		Application.targetFrameRate = 60;
		Instance = this;
		GUILayer.layers.Clear();
		// An orthographic size of half the screen height makes one world unit equal one pixel for
		// the GUI camera.
		GUICamera.orthographicSize = GfxSettings.Instance().GetScreenHeight() / 2f;
		GameObject.Find("Localization").GetComponent<Localization>().Awaken();
		InitLayers(); // enable the menu layer and enable popup layer
		player = new Player(); // init new player

		// A level of 0 is raised to 1 before missions load, so missions always start at level 1 or
		// higher.
		if (player.Level == 0) {
			player.Level = 1;
		}
		
		Missions.LoadMissions(player.Level); // load missions data
		
		if (VehicleLight != null) {
			VehicleLightIntensity = VehicleLight.intensity;
		}
		// Falls back to OldCar when the selected vehicle is not owned.
		if (player.SelectedVehicleID != Vehicle.eVehicleID.OldCar && !player.HasVehicle(player.SelectedVehicleID)) {
			player.SelectedVehicleID = Vehicle.eVehicleID.OldCar;
		}
		
		// detect the device quality
		Instance.player.Quality = SetQuality.AutoDetect();
		PlayerPrefs.SetInt("DetectedQuality", 1);
		
		SetQuality.Set();
		
		addConnectionChangedHandler();
		PluginManager.social.InitAdapter();

		// import cars and maps modules
		if (!isVehiclesImported) {
			importVehicles();
		}
		if (!isMapsImported) {
			importMaps();
		}
		
	}
	
	private void Start () {
	    // Scene 0 is treated as the garage (1), so launching from the splash scene shows garage
	    // menus.
	    OnLevelWasLoaded1( (Application.loadedLevel==0 ? 1 : Application.loadedLevel) ); // set the correct level as the user workflow
		
		// facebook respoinse for 2x cash sharing
	    if (PlayerPrefs.GetInt("LLtgfbr", 0) != 0) {
		// A pending share flag in PlayerPrefs replays the share reward coroutine, with the stored
		// coin type or -1 when none is stored.
		PluginHelper.LastFacebookCoinType = (eFacebookShareType)PlayerPrefs.GetInt("LLlfbct", -1);
		StartCoroutine(PluginHelper.OnFacebookShareSuccessEnumerator(null));
	    }
	}
	
	public void addConnectionChangedHandler() {
		// Removing before adding keeps one subscription if this runs again; OnDestroy removes this
		// instance's, so a new instance does not stack on an old one.
		KongregateAPI.OnLoginFinished -= OnKongregateConnectionChanged;
		KongregateAPI.OnLoginFinished += OnKongregateConnectionChanged;
		PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
		PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;
	}

	/// <summary>
	/// Prefabs that fail to load are skipped. Unload(false) releases the bundle but keeps the
	/// objects already loaded from it, so the cached prefabs stay usable.
	/// </summary>
	private void importVehicles() {
		for(int i = 0; i < vehiclePrefabNames.Length; i++) {
			GameObject prefab = ab_vehicles.Load(vehiclePrefabNames[i], typeof(GameObject)) as GameObject;
			
			if(prefab == null) continue;
			
			Vehicle v = prefab.GetComponent<Vehicle>();
			Debug.Log(vehiclePrefabNames[i]);
			vehicles.Add(v);
		}
		ab_vehicles.Unload(false);
		
		isVehiclesImported = true;
	}
	
	/// <summary>
	/// Each name is loaded and its Road stored even when the component is missing; the ContainsKey
	/// check stops Add from throwing on a repeated name.
	/// </summary>
	private void importMaps() {
		
		for(int i = 0; i< mapNames.Length; i++) {
			GameObject prefab = ab_maps.Load(mapNames[i], typeof(GameObject)) as GameObject;
			Debug.Log("import "+ mapNames[i]);
			Road r = prefab.GetComponent<Road>();
			if(r == null) {
				Debug.Log("import failed");
			}
			if(!roads.ContainsKey(mapNames[i]))
				roads.Add(mapNames[i], r);
		}
		Debug.Log("Import maps ..."+roads.Count);
		ab_maps.Unload(false);
		isMapsImported = true;
	}
	
	/// <summary>
	/// Returns null for unknown names and for maps whose prefab had no Road.
	/// </summary>
	public Road getRoadFromBundle(string rName) {
		if(roads.ContainsKey(rName)) 
			return roads[rName];
		return null;
	}
	
	private void Update()
    {
        // GetKey is true every frame while held; F11 switches to the last entry of
        // Screen.resolutions in full screen, and Escape drops back to an 800x500 window.
        if (Input.GetKey(KeyCode.F11) && !Screen.fullScreen)
            Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);

        if (Input.GetKey(KeyCode.Escape) && Screen.fullScreen)
            Screen.SetResolution(800, 500, false);
    }
	
	private void OnDestroy()
	{
		// Removes this instance's handlers so static events do not keep calling a destroyed
		// object.
		KongregateAPI.OnLoginFinished -= OnKongregateConnectionChanged;
		PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
	}
	
	/// <summary>
	/// Splash and unmatched values skip the switch, but the version check and splash fade below
	/// still run.
	/// </summary>
	public void OnLevelWasLoaded1(int level) { // actually called from start at the beginning
	
	    switch ((eApplicationLevels)level) {
		case eApplicationLevels.garage: {
				if (lastGarageMenu == 0) {
					menuLayer.ShowMainMenuGUI();
					
					if (PlayerPrefs.GetInt("FB_LIKED",0) == 2) {
					    PlayerPrefs.SetInt("FB_LIKED",1);
					    
					    // A stored FB_LIKED of 2 is reset to 1 first, so the coin reward popup
					    // appears once per like.
					    if ((ServerData.RewardEnabled) && (ServerData.Reward_FacebookLike > 0)) {
						popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), ServerData.Reward_FacebookLike);
					    }
					}
				} else {
					menuLayer.ShowGarageGUI();
					CheckDailyBonus(); // just check the availability of the daily bonus
				}
				break;
			}
		case eApplicationLevels.game_desert:
		case eApplicationLevels.game_city:
		case eApplicationLevels.game_winter: {
				Gamelogic.Instance.InitGameMode();
				menuLayer.ShowStartGameModeGUI();
				break;
			}
		}
		if (player.Version != VERSION) { // if this is a new version show the what s new popup available only in the first run of new version
		    List<string> str = WhatsNew.GetStrings();
		    if (str != null && str.Count > 0) {
			popupLayer.ShowWhatsNewGUI(str);
		    }
		    Missions.ClearSaveData(); // remove the reset mission variable in order to recalculate mission datalist
		    // Storing the current version makes later runs skip the what's new popup and mission
		    // reset.
		    player.Version = VERSION;
		}
		if (Splash.instance!=null) { // prepare the splash image to be removed after the whole app has been loaded
			Splash.instance.ReadyToFadeOut();
		}
	}
	
	private void OnApplicationPause(bool pause) {
		if (pause) {
			// Pauses only a run in progress and never while the tutorial or IAP screen is open, so
			// those popups are not covered by the pause menu.
			if ((Gamelogic.GameMode() != null) && (Gamelogic.GameMode().State == GameMode.eState.inprogress) && !(popupLayer.HasTutorialGUI() || popupLayer.HasIAPScreenGUI())) {
				Gamelogic.GameMode().ChangeState(GameMode.eState.paused);
				popupLayer.ShowPauseGUI();
			}
			// Energy is recalculated on every pause, whether or not gameplay was paused.
			player.RecalculateEnergy();
		} else {
		    if (PlayerPrefs.GetInt("FB_LIKED",0) == 2) {
			PlayerPrefs.SetInt("FB_LIKED",1);
			
			if ((ServerData.RewardEnabled) && (ServerData.Reward_FacebookLike > 0)) {
			    popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), ServerData.Reward_FacebookLike);
			}
		    }
		}
	}
	
	private void InitLayers() {
		// Makes copies of the inspector prefabs, parents them at CGame's local origin and points
		// the static menuLayer and popupLayer fields at the copies.
		menuLayer = Instantiate(p_menuLayer) as MenuLayer;
		menuLayer.transform.parent = transform;
		menuLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		popupLayer = Instantiate(p_popupLayer) as PopupLayer;
		popupLayer.transform.parent = transform;
		popupLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	public void ChangeScene(Map.eMapId mapId) {
		// Layers are cleared for any map id, even one with no matching case, which then loads no
		// scene.
		GUILayer.layers.Clear();
		switch (mapId) {
			case Map.eMapId.city: {
				ChangeScene(eApplicationLevels.game_city);
				break;
			}
			case Map.eMapId.desert: {
				ChangeScene(eApplicationLevels.game_desert);
				break;
			}
			case Map.eMapId.winter: {
				ChangeScene(eApplicationLevels.game_winter);
				break;
			}
		}
	}
	
	public void ChangeScene(eApplicationLevels level) {
		// Resets the start-screen counter for every game scene and for splash, but not when going
		// to the garage.
		if (level != eApplicationLevels.garage) {
			StartGameModeGUI.timesShownSinceSceneLoad = 0;
		}
		QualitySetter.Clear();
		// Scene indices equal the enum values (garage 1, city 2, desert 3, winter 4); splash loads
		// nothing, though QualitySetter is still cleared.
		switch (level) {
			case eApplicationLevels.garage: {
				SoundManager.Instance.destroySounds();
				Application.LoadLevel(1);
				break;
			}
			case eApplicationLevels.game_city: {
				Application.LoadLevel(2);
				break;
			}
			case eApplicationLevels.game_desert: {
				Application.LoadLevel(3);
				break;
			}
			case eApplicationLevels.game_winter: {
				Application.LoadLevel(4);
				break;
			}
		}
	}
	
	/// <summary>
	/// Each read requests unloading unused assets and then loads from Resources again, so callers
	/// should keep the result rather than read the property repeatedly.
	/// </summary>
	public Vehicle vehicle_OldCar {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_OldCar");
		}
	}
	
	public Vehicle vehicle_Buggy {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_Buggy");
		}
	}
	
	public Vehicle vehicle_HotRod {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_HotRod");
		}
	}
	
	public Vehicle vehicle_Hummer {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_Hummer");
		}
	}
	
	public Vehicle vehicle_Jeep {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_Jeep");
		}
	}
	
	public Vehicle vehicle_Slicer {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_Slicer");
		}
	}
	
	public Vehicle vehicle_TheMadness {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_TheMadness");
		}
	}
	
	public Vehicle vehicle_Agera {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Vehicle>("Vehicle_Agera");
		}
	}
	
	public Vehicle GetVehiclePrefab(Vehicle.eVehicleID vid) { // just access the object with the respective id
		// Ids start at 1, so id 1 reads vehicles[0], the first entry imported from
		// vehiclePrefabNames.
		return vehicles[(int)vid - 1];
	}
	
	public Weapon weapon_MachineGun {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Weapon>("Weapon_MachineGun");
		}
	}
	
	public Weapon weapon_ShotGun {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Weapon>("Weapon_ShotGun");
		}
	}
	
	public Weapon weapon_RocketLauncher {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Weapon>("Weapon_RocketLauncher");
		}
	}
	
	public Weapon weapon_FlameThrower {
		get {
			Resources.UnloadUnusedAssets();
			return Resources.Load<Weapon>("Weapon_FlameThrower");
		}
	}
	
	/// <summary>
	/// Returns null for any id without a case.
	/// </summary>
	public Weapon GetWeaponPrefab(Weapon.eWeaponID wid) {
		switch (wid) {
			case Weapon.eWeaponID.MachineGun:
				return weapon_MachineGun;
			case Weapon.eWeaponID.ShotGun:
				return weapon_ShotGun;
			case Weapon.eWeaponID.RocketLauncher:
				return weapon_RocketLauncher;
			case Weapon.eWeaponID.FlameThrower:
				return weapon_FlameThrower;
		}
		return null;
	}

	/// <summary>
	/// The bonus is advanced even when none was available to show.
	/// </summary>
	public void CheckDailyBonus()
	{
		DailyBonus dailyBonus = DailyBonus.GetActualDailyBonus();
		if (dailyBonus != null) {
			popupLayer.ShowDailyBonusGUI(dailyBonus);
		}
		DailyBonus.ChangeActualDailyBonus();
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI() { // check if we have user calsh info to be added
		// Prefers the menu layer's instance and asks the popup layer only when the menu has none.
		UserCashInfoGUI result = menuLayer.GetUserCashInfoGUI();
		if (result == null) {
			result = popupLayer.GetUserCashInfoGUI();
		}
		return result;
	}
	
	private static float lastTime = 0.0f;
	/// <summary>
	/// A first call, when lastTime is 0, logs a start marker; later calls log seconds since the
	/// previous call, e.g. calls at 2.0 s and 2.5 s log 0.5.
	/// </summary>
	public static void LogTime() {
		if(lastTime == 0) {
			Debug.Log("---------------start-----------------");
			lastTime = Time.realtimeSinceStartup;
		}else {
			Debug.Log("time: "+(Time.realtimeSinceStartup - lastTime));
			lastTime = Time.realtimeSinceStartup;
		}
	}
	
	private void OnPurchaseSuccess(eIAP iapId) {
		bool popup = true;
		// The tracked value is the IAP id, suffixed when the energy upgrade is already owned, e.g.
		// pack_1 becomes pack_1_HasEnergyUpgrade.
		string s = iapId.ToString();
		
		if (Instance.player.Has_IAP_EnergyMultiplier) {
			s += "_HasEnergyUpgrade";
		}
		
		// The analytics event id depends on PluginManager.core.IsCracked(); both send the same
		// value.
		if (PluginManager.core.IsCracked()) {
			PluginManager.analytics.TrackEvent(eEvent.IAPPURCHASE_CRACK, new Dictionary<string, string>() {{"value", s}}, false);
		} else {
			PluginManager.analytics.TrackEvent(eEvent.IAP_PURCHASE, new Dictionary<string, string>() {{"value", s}}, false);
		}
		IAPPackage iapPackage = IAPPackage.GetIAPPackage(iapId);
		// An unknown package was already tracked above, but it changes nothing and shows no popup.
		if (iapPackage != null) {
			switch (iapId) {
				case eIAP.pack_1:
				case eIAP.pack_2:
				case eIAP.pack_3:
				case eIAP.pack_4:
				case eIAP.pack_0:{
					// Cash packs add both the base and the free reward and may be bought
					// repeatedly.
					Instance.player.Cash += iapPackage.CashReward + iapPackage.FreeCashReward;
					break;
				}
				case eIAP.pack_double_cash: {
					// For one-time unlocks a repeat purchase still sets the flag and refreshes,
					// but skips the success popup.
					if (Instance.player.Has_IAP_DoubleCoins) {
						popup = false;
					}
					Instance.player.Has_IAP_DoubleCoins = true;
					menuLayer.RefreshGarageGUI();
					popupLayer.RefreshIAPScreenGUI();
					break;
				}
				case eIAP.energie_upgrade: {
					if (Instance.player.Has_IAP_EnergyMultiplier) {
						popup = false;
					}
					Instance.player.Has_IAP_EnergyMultiplier = true;
					Instance.player.NeedTripleKeyNotification = 2;
					Instance.player.FullRechargeEnergy();
					menuLayer.RefreshGarageGUI_EnergiePanel();
					break;
				}
				case eIAP.go_premium: {
					if (Instance.player.Has_IAP_GoPremium) {
						popup = false;
					}
					Instance.player.Has_IAP_GoPremium = true;
					Instance.player.NeedGoPremiumNotification = 2;
					menuLayer.RefreshGarageGUI();
					popupLayer.RefreshIAPScreenGUI();
					menuLayer.RefreshGarageGUI_EnergiePanel();
					break;
				}
				case eIAP.unlock_all: {
					if (Instance.player.Has_IAP_UnlockedAllItem) {
						popup = false;
					}
					Instance.player.Has_IAP_UnlockedAllItem = true;
					menuLayer.RefreshGarageGUI();
					popupLayer.RefreshIAPScreenGUI();
					break;
				}
			}
			menuLayer.RefreshUserCashInfoGUI();
			if (popup) {
				popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_purchase_successful"));
			}
		}
	}
	
	/// <summary>
	/// Runs after a login, reloads the player from saved data, then refreshes every GUI that shows
	/// player state, ending with the age check.
	/// </summary>
	public void OnKongregateConnectionChanged() {
		Debug.Log("OnKongregateConnectionChanged - submitScore");
		PluginManager.social.SubmitScore(eLeaderboard.Loaded, 1);
		//lets reload the playerstats
		Instance.player.LoadData();
		SoundManager.Instance.refreshMusic();
		//refresh GUIS
		popupLayer.RefreshMapGUI();
		//BuyCarGUI doesn't have a refresh function - no need to update it
		popupLayer.RefreshIAPScreenGUI();
		//can't have LevelUpGUI here, since LevelUpGUITutorialGUI is not localized.
		//NetworkPopupGUI doesn't have a refresh function - no need to update it
		popupLayer.RefreshUserCashInfoGUI();
		popupLayer.RefreshLocalization();
		popupLayer.RefreshWeaponPopupOkButtons();
		menuLayer.RefreshGarageGUI();
		menuLayer.RefreshLocalization();
		menuLayer.RefreshGarageGUI_EnergiePanel();
		menuLayer.RefreshResults1GUILevel();
		menuLayer.RefreshResults1OkButtons();
		menuLayer.RefreshResultsGUI_GameCenterButton();
		menuLayer.RefreshResultsGUI_GameCenterFriends();
		menuLayer.RefreshResultsGUILevel();
		menuLayer.RefreshStartGameModeGUIOkButtons();
		//moved to menuLayer because due to some reasons the userinfocash needs to be derfeshed frequently, the instances dissapear...
		menuLayer.RefreshUserCashInfoGUI();
		
		ShowCheck18GUI();
	}
	
	public void ShowCheck18GUI() {
		if (!Instance.player.Is18Checked) {
			// The popup coroutine runs on the singleton instance and only while the age check is
			// unconfirmed.
			Instance.StartCoroutine(popupLayer.ShowCheck18GUI());
		}
	}
}

public class CameraLogic : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; the most recently awakened camera wins.
	/// </summary>
	public static CameraLogic Instance;

	Transform tr;
	Vehicle vehicle;
	
	float shake_intensity = 0;
	Vector3 vhcCamOffset;
	float vhcCamAngle;
	
	Quaternion defaultRot;
	Quaternion beastmodeRot;
	
	Vector3 pos;
	Quaternion rot;
	
	/// <summary>
	/// Target field of view that FixedUpdate eases the camera toward.
	/// </summary>
	float fov_need = 50;
	
	float posRelX; //hotfix for camera beeing attached to car and rotating...
	
	bool beast_mode;
	public MonoBehaviour beastModeScript;
	
	bool startgame_mode;
	
	bool cinematic_mode;
	
	bool changeToNormal;
	bool changeToNormal_onlyRotation;
	float changeToNormal_t;
	Vector3 changeToNormal_fromPos;
	Quaternion changeToNormal_fromRot;
	
	Transform focusObject;
	
	bool cinematic_isFollowCar;
	
	/// <summary>
	/// Far clip depends on quality: low 100, medium 150, high 200; without a player it is 200, and
	/// any other quality keeps the camera's own value.
	/// </summary>
	private void Awake()
	{       
		Instance = this;

		tr = transform;

		if(CGame.Instance != null && CGame.Instance.player != null) {
			switch (CGame.Instance.player.Quality) {
				case GfxSettings.eQualityDetail.low:
					camera.farClipPlane = 100;
				break;

				case GfxSettings.eQualityDetail.medium:
					camera.farClipPlane = 150;
				break;

				case GfxSettings.eQualityDetail.high:
					camera.farClipPlane = 200;
				break;
			}
		} else {camera.farClipPlane = 200;}
	}
	
	/// <summary>
	/// Must be called before FixedUpdate does anything or ShakeImpulse is used, since both read
	/// vehicle. Beast mode pitches the camera to 30% of the normal angle, e.g. 20 degrees becomes
	/// 6.
	/// </summary>
	public void AttachToVehicle(Vehicle v)
	{
		vehicle = v;
		vhcCamOffset = vehicle.vParams.cameraOffset;
		vhcCamAngle = vehicle.vParams.cameraAngle;
		defaultRot = Quaternion.Euler(vhcCamAngle, 0, 0);
		beastmodeRot = Quaternion.Euler(vhcCamAngle * 0.3f, 0, 0);
	}
	
	public void ShakeImpulse(float intensity)
	{
		//do not shake, if player is dead or has no fuel left
		if(vehicle.Life <= 0.1f || vehicle.Fuel < 0.1f)
			return;
			
		// Keeping the maximum lets a weak impulse not cut short a stronger shake already running.
		shake_intensity = Mathf.Max(shake_intensity, intensity);
	}
	
	public void SetBeastMode(bool b)
	{
		beast_mode = b;
		if(beastModeScript != null)
		{
			beastModeScript.enabled = beast_mode;
		}
	}
	
	public void SetStartGameMode(bool b)
	{
		startgame_mode = b;
		
		// Leaving start mode saves the last pose so FixedUpdate can blend from it instead of
		// jumping.
		if(!b)
		{
			changeToNormal = true;
			changeToNormal_t = 0;
			changeToNormal_fromPos = pos;
			changeToNormal_fromRot = rot;
		}
	}
	
	public void SetCinematicView(bool enable, GameObject camPos, bool isFollowCar)
	{
		if(enable)
		{
			cinematic_mode = true;
			cinematic_isFollowCar = isFollowCar;
			
			// Entering cinematic view narrows the view to 30 degrees and snaps to camPos when
			// given; a following shot leaves rotation to FixedUpdate's LookAt.
			camera.fieldOfView = 30;
			
			if(camPos != null)
			{
				pos = tr.position = camPos.transform.position;
				
				if(!cinematic_isFollowCar)
				{
					tr.rotation = camPos.transform.rotation;
				}
			}
		}
		else
		{
			cinematic_mode = false;
			// Disabling starts the blend back from the last cinematic pose.
			changeToNormal = true;
			changeToNormal_t = 0;
			changeToNormal_fromPos = pos;
			changeToNormal_fromRot = rot;
		}
	}

	public void SetInAir(bool b)
	{
	}

	public void FocusOnObject(Transform obj)
	{
		focusObject = obj;
	}
	
	/// <summary>
	/// Only rotation blends back; position keeps following the vehicle directly.
	/// </summary>
	public void ClearFocus()
	{
		focusObject = null;
		changeToNormal_onlyRotation = true;
		changeToNormal_t = 0;
		changeToNormal_fromRot = rot;
	}
	
	float rpmDistanceNeed;
	float rpmDistance;
	float lastRPM;
	float rpmChange;
	private void Update() {
	    // lastRPM moves only when RPM changes by more than 0.05, ignoring small jitter; higher RPM
	    // gives a more negative distance, pulling the camera back along z, e.g. RPM 0.8 targets
	    // -0.8.
	    float rpm = Gamelogic.GameMode().vehicle.vPhysics.vSound.GetRPM();
	    
	    rpmChange = rpm - lastRPM;
	    if (Mathf.Abs(rpmChange) > 0.05f) {
		lastRPM = rpm;
	    }
	    
	    rpmDistanceNeed = lastRPM * -1f;
	}

	void FixedUpdate()
	{
		if(vehicle == null)
			return;
		
		// Start mode holds a fixed pose near the origin every step.
		if(startgame_mode)
		{
			pos = new Vector3(0, 0.5f, 0);
			rot = Quaternion.Euler(-15, 0, 0);
			camera.fieldOfView = 45;
			
			tr.position = pos;
			tr.rotation = rot;
			return;
		}
		
		// Cinematic mode leaves position alone and only turns toward a point 1 up and 1 ahead of
		// the vehicle when following.
		if(cinematic_mode)
		{
			if(cinematic_isFollowCar)
			{
				Vector3 p = vehicle.transform.position;
				p.y += 1;
				p.z += 1;
			
				tr.LookAt(p);
				
				rot = tr.rotation;
			}
			return;
		}
		
		// An out-of-fuel vehicle still uses the follow camera; the death shot below is only for a
		// vehicle that is not alive and has life at or below 0.1.
		if(vehicle.GetAlive || vehicle.Fuel <= 0.1f) // vehicle is alive so no cinematic motion
		{
			float carSpeedSqr = vehicle.GetActive ? vehicle.rigidbody.velocity.sqrMagnitude : 0;
			fov_need = 40;
			if (beast_mode) {
				fov_need *= 1.15f;
			}
			
			switch (Gamelogic.Instance.gameMode.roadGenerator.GetCurrentRoadType()) {
				case Road.eType.tunnel: {
					// Horizontal follow is damped: target is 85% of car x in tunnels, otherwise
					// 60%, e.g. car x 2 targets 1.7 or 1.2, with about 14% of the gap closed per
					// 0.02 s step.
					posRelX = Mathf.Lerp(posRelX, vehicle.transform.position.x * 0.85f, Time.fixedDeltaTime * 7) ;
				}
				break ;
				default: {
					posRelX = Mathf.Lerp(posRelX, vehicle.transform.position.x * 0.6f, Time.fixedDeltaTime * 7) ;
				}
				break;
			}
			
			// Eases rpmDistance toward its target by 10 times the step length per step.
			rpmDistance += (rpmDistanceNeed - rpmDistance)*Time.fixedDeltaTime * 10;
			
			if (!beast_mode) {
				pos = new Vector3(posRelX, vehicle.transform.position.y + vhcCamOffset.y, vehicle.transform.position.z + vhcCamOffset.z + rpmDistance);
			} else {
				pos = new Vector3(posRelX, vehicle.transform.position.y + vhcCamOffset.y * 0.6f, vehicle.transform.position.z + vhcCamOffset.z * 0.7f);
			}
			// Keeps the camera at least 2 units high.
			pos.y = Mathf.Max(pos.y, 2.0f);
			
			if(focusObject != null)
			{
				rot = Quaternion.LookRotation(focusObject.position - pos, Vector3.up);
				fov_need *= 0.85f;
				rot = Quaternion.Slerp(transform.rotation, rot, Time.fixedDeltaTime*5);
			}
			else
			{
				rot = !beast_mode ? defaultRot : beastmodeRot;
			}

			// Beast mode feeds 0.005; otherwise 0.002 plus speed squared times 5e-8, e.g. 30 m/s
			// gives 0.002045. With a 0.02 s step, decay below removes 0.002, leaving 0.000045 of
			// shake.
			ShakeImpulse((beast_mode ? 0.005f : 0.002f + carSpeedSqr*0.00000005f));

			if (shake_intensity > 0) { // user for shake camera after collisions or overspeed
				shake_intensity -= Time.fixedDeltaTime*0.1f;			
				if(shake_intensity < 0)
					shake_intensity = 0;
					
				pos += Random.insideUnitSphere * shake_intensity;
				rot = new Quaternion(rot.x + Random.Range(-shake_intensity, shake_intensity), rot.y + Random.Range(-shake_intensity, shake_intensity), rot.z + Random.Range(-shake_intensity, shake_intensity)*3, rot.w + Random.Range(-shake_intensity, shake_intensity));
			}
			if(changeToNormal || changeToNormal_onlyRotation)
			{
				// The blend takes about a third of a second, since t gains 3 per second; both
				// flags clear once t reaches 1.
				changeToNormal_t += Time.fixedDeltaTime*3;				
				
				if(!changeToNormal_onlyRotation)
				{
					tr.position = Vector3.Lerp(changeToNormal_fromPos, pos, changeToNormal_t);
				}
				else
				{
					tr.position = pos;
				}
				
				tr.rotation = Quaternion.Lerp(changeToNormal_fromRot, rot, changeToNormal_t);
				
				if(changeToNormal_t >= 1)
				{
					changeToNormal = false;
					changeToNormal_onlyRotation = false;
				}
			}
			else
			{
				// In FixedUpdate Time.deltaTime equals the fixed step, so each step moves 40% of
				// the way at 0.02 s.
				tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime*20);					
				tr.rotation = Quaternion.Lerp(tr.rotation, rot, Time.deltaTime*20);
			}
			camera.fieldOfView += (fov_need - camera.fieldOfView)*Time.fixedDeltaTime*4;
		}
		else if(!vehicle.GetAlive && vehicle.Life <= 0.1f) // cinematic motion to static position, when the vehicle does not have life anymore...
		{
			//display vehicle from a random position
						
			pos = vehicle.transform.position;
			
			// Mirrors the car across the road centre, at least 3 units out: x 1 goes to -3, x 0 to
			// -3 because Mathf.Sign(0) is 1, and x 4 to -4.
			if(Mathf.Abs(pos.x) < 3)
			{
				pos.x = 3*-Mathf.Sign(pos.x);
			}
			else
			{
				pos.x = pos.x*-1;
			}
			
			Ray ray = new Ray(pos+new Vector3(0, 2, 0), Vector3.down); //fire a ray from above the player and check for hit position
			RaycastHit hit;
			// If the ray hits nothing, hit keeps its default point and the camera sits at height
			// 1.5.
			Physics.Raycast(ray, out hit);
			
			pos.x = Mathf.Clamp(pos.x, -5, 5);
			pos.y = hit.point.y + 1.5f;
			pos.z -= 1.5f;
			
			camera.fieldOfView = 60;
			
			Vector3 lookAtPos = vehicle.transform.position;
			lookAtPos.z += 1.5f;
			
			tr.position = pos;
			tr.LookAt(lookAtPos);
		}
	}
}

public class CinematicArea : MonoBehaviour
{
	public GameObject[] cameraShots;
	/// <summary>
	/// Parallel to cameraShots; it must have at least as many entries, since both arrays use the
	/// same random index.
	/// </summary>
	public bool[] followCar;
	
	public float chance = 1;
	public float duration = 3;
	
	/// <summary>
	/// -1 lets the area fire on any road pattern.
	/// </summary>
	public int activeOnlyInPatternId = -1;
	
	/// <summary>
	/// Unity runs this as a coroutine: cinematic view stays on until Util.BulletTime finishes, e.g.
	/// duration 3 passes 0.6 as its second argument, and then the camera blends back to normal.
	/// </summary>
	IEnumerator OnTriggerEnter(Collider collider)
	{
		if(Random.value < chance)
		{
			if(activeOnlyInPatternId == -1 || activeOnlyInPatternId == Gamelogic.GameMode().roadGenerator.GetCurrentRoadPatternId())
			{
				CameraLogic cam = Camera.main.GetComponent<CameraLogic>();
				
				if(cameraShots.Length > 0)
				{
					int r = Random.Range(0, cameraShots.Length);
				
					cam.SetCinematicView(true, cameraShots[r], followCar[r]);
				}
				else
				{
					cam.SetCinematicView(true, null, false);
				}

				yield return StartCoroutine(Util.BulletTime(0.2f, duration*0.2f));
				
				cam.SetCinematicView(false, null, false);
			}
		}
	}
}
