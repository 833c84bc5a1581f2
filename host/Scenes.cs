// The scenes as the engine would load them: each builder creates what that scene holds, with its inspector fields set.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Made in RegisterAssets and then filled by the GUI, shop and map registrations; every CGame
	/// that BuildSceneBase makes gets this same object as p_menuLayer.
	/// </summary>
	static MenuLayer menuLayerPrefab;
	static PopupLayer popupLayerPrefab;

	/// <summary>
	/// Assets come before the scene builders because the builders only run later, when a level
	/// loads, and then look the assets up; Boot, for example, loads level 0.
	/// </summary>
	public static void Register()
	{
		RegisterAssets();
		Engine.RegisterScene(0, "Splash", BuildSplash);
		Engine.RegisterScene(1, "Garage", BuildGarage);
		RegisterMapScenes();
	}

	// Filled in the other parts of this class: the GUI screens, the shop, the map scenes.
	static partial void RegisterGuiPrefabs();
	static partial void RegisterShopPrefabs();
	/// <summary>
	/// Under the C# rules for partial methods, a call to one of these compiles to nothing if no
	/// part of the class implements it.
	/// </summary>
	static partial void RegisterMapScenes();

	static void RegisterAssets()
	{
		Prefabs.Clip("menu_music", 60);
		// One clip of length 1 for each eSounds value below Count, named after that value;
		// BuildSplash loads them back in the same order, so sounds[i] is the clip for value i.
		for (int i = 0; i < (int)SoundManager.eSounds.Count; i++) {
			Prefabs.Clip(((SoundManager.eSounds)i).ToString(), 1);
		}
		// Both layers must exist before RegisterGuiPrefabs and RegisterShopPrefabs run, because
		// those two assign into them.
		menuLayerPrefab = Prefabs.Make<MenuLayer>("MenuLayer");
		menuLayerPrefab.p_mainMenuGUI = Prefabs.Make<MainMenuGUI>("MainMenuGUI");
		popupLayerPrefab = Prefabs.Make<PopupLayer>("PopupLayer");
		RegisterGuiPrefabs();
		RegisterShopPrefabs();
		RegisterBundleAssets();
	}

	// The prefabs that the two asset bundles list: 8 vehicles and 7 road segments.
	static void RegisterBundleAssets()
	{
		string[] vehicles = { "Vehicle_OldCar", "Vehicle_Jeep", "Vehicle_Buggy", "Vehicle_Hotrod", "Vehicle_Hummer", "Vehicle_Slicer", "Vehicle_TheMadness", "Vehicle_Agera" };
		for (int i = 0; i < vehicles.Length; i++) {
			Vehicle vehicle = Prefabs.Make<Vehicle>(vehicles[i]);
			// IDs start at 1: Vehicle_OldCar gets 1 and Vehicle_Agera gets 8.
			vehicle.ID = (Vehicle.eVehicleID)(i + 1);
			Engine.RegisterAsset(vehicle.gameObject);
		}
		string[] roads = { "RoadType_Desert_Normal", "RoadType_Desert_Normal_2", "RoadType_Urban_Crater", "RoadType_Urban_Normal", "RoadType_Urban_Cross", "RoadType_Urban_Tunnel", "RoadType_Winter_Normal" };
		foreach (string name in roads) {
			Road road = Prefabs.Make<Road>(name);
			// Of the seven segments, only RoadType_Urban_Tunnel gets the tunnel type.
			road.type = name.Contains("Tunnel") ? Road.eType.tunnel : Road.eType.normal;
			Engine.RegisterAsset(road.gameObject);
		}
	}

	/// <summary>
	/// Makes a root object in the scene that is being built.
	/// </summary>
	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Unity's Camera.main finds a camera by the "MainCamera" tag, so the tag given here decides
	/// which camera that is.
	/// </summary>
	static Camera MakeCamera(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go.AddComponent<Camera>();
	}

	static void BuildSplash()
	{
		PluginManager plugins = Add<PluginManager>("PluginManager");
		GameObject soundObject = new GameObject("SoundManager");
		// SoundManager stays inactive until all its clips are in the lists, so its Awake sees them
		// filled.
		soundObject.SetActive(false);
		SoundManager sound = soundObject.AddComponent<SoundManager>();
		sound.MenuMusic = Resources.Load("menu_music", typeof(AudioClip)) as AudioClip;
		sound.IngameMusic.Add(Resources.Load("ingame_music", typeof(AudioClip)) as AudioClip);
		for (int i = 0; i < (int)SoundManager.eSounds.Count; i++) {
			sound.sounds.Add(Resources.Load(((SoundManager.eSounds)i).ToString(), typeof(AudioClip)) as AudioClip);
		}
		soundObject.SetActive(true);

		GameObject splashObject = new GameObject("Splash");
		splashObject.SetActive(false);
		Splash splash = splashObject.AddComponent<Splash>();
		splash.camera = MakeCamera("SplashCamera", "MainCamera");
		splash.lbl_d_v = Prefabs.Child(splashObject.transform, "lbl_d_v", typeof(SpriteText)) as SpriteText;
		splash.lbl_d_m = Prefabs.Child(splashObject.transform, "lbl_d_m", typeof(SpriteText)) as SpriteText;
		splash.garvivioPlane = (Prefabs.Child(splashObject.transform, "garvivioPlane", typeof(MeshRenderer)) as Renderer);
		splash.zenneZaPlane = (Prefabs.Child(splashObject.transform, "zenneZaPlane", typeof(MeshRenderer)) as Renderer);
		splashObject.SetActive(true);
	}

	static void BuildGarage()
	{
		// The garage holds only the part it shares with the maps.
		BuildSceneBase();
	}

	// What the garage and the map scenes share: localization, the GUI with CGame, the cameras, server data and the controller.
	static CGame BuildSceneBase()
	{
		Add<Localization>("Localization");
		Camera main = MakeCamera("Main Camera", "MainCamera");
		main.gameObject.AddComponent<ZBlur>();
		Add<ServerData>("ServerData");
		Add<UController>("UController");

		GameObject gameObject = new GameObject("CGame");
		// CGame stays inactive while its GUI camera and layer prefabs are set, so its Awake
		// already has them.
		gameObject.SetActive(false);
		CGame game = gameObject.AddComponent<CGame>();
		game.GUICamera = MakeCamera("GUICamera", "Untagged");
		game.p_menuLayer = menuLayerPrefab;
		game.p_popupLayer = popupLayerPrefab;
		gameObject.SetActive(true);
		return game;
	}
}
