// The three map scenes (2 city, 3 desert, 4 winter): the run's objects, the road segments' contents, weapons and particles.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Set once at registration and handed to each map's IngameMessageSystem when BuildMap runs, so
	/// every map scene shares this one prefab.
	/// </summary>
	static IngameMessageGUI ingameMessagePrefab;
	static Transform bloodDecalPrefab;
	/// <summary>
	/// Slot i holds the prefab named after eParticleType value i, and BuildMap adds all seven to
	/// ParticleManager.p_particles in this order, so a list position matches the enum value it was
	/// named after.
	/// </summary>
	static readonly ParticleSystem[] particlePrefabs = new ParticleSystem[7];

	/// <summary>
	/// Register calls this after RegisterAssets, so menuLayerPrefab and the vehicle and road
	/// prefabs already exist here; the three builders registered at the end run only later, when
	/// the engine loads those levels.
	/// </summary>
	static partial void RegisterMapScenes()
	{
		// BuildSplash loads this clip by name into SoundManager.IngameMusic, so it has to be
		// registered before the splash scene is built.
		Prefabs.Clip("ingame_music", 90);
		// Each weapon prefab is named "Weapon_" plus its id, for example "Weapon_ShotGun", with
		// damage, fire interval and range in that order; the flame thrower gets zero damage.
		MakeWeapon(Weapon.eWeaponID.MachineGun, 2, 0.2f, 40, SoundManager.eSounds.Ingame_MachineGun_Shoot);
		MakeWeapon(Weapon.eWeaponID.ShotGun, 5, 0.8f, 25, SoundManager.eSounds.Ingame_ShotGun_Shoot);
		MakeWeapon(Weapon.eWeaponID.RocketLauncher, 10, 1.5f, 60, SoundManager.eSounds.Ingame_Missile_Shoot);
		MakeWeapon(Weapon.eWeaponID.FlameThrower, 0, 0.3f, 15, SoundManager.eSounds.Ingame_FlameThrower_Shoot);
		for (int i = 0; i < particlePrefabs.Length; i++) {
			particlePrefabs[i] = Prefabs.Make<ParticleSystem>(((ParticleManager.eParticleType)i).ToString());
		}
		ingameMessagePrefab = Prefabs.Make<IngameMessageGUI>("IngameMessageGUI");
		// Only the transform is kept, because ZombieBloodRoadSplash.pBlood takes a Transform.
		bloodDecalPrefab = Prefabs.Make<MeshRenderer>("BloodDecal").transform;
		menuLayerPrefab.p_startGameModeGUI = Prefabs.Make<StartGameModeGUI>("StartGameModeGUI");
		// The hud labels, the vehicle parts and the road contents are made inside the same asset
		// scope that Prefabs.Make uses for its objects, so they are added to prefabs rather than
		// to a live scene.
		using (Engine.AssetScope()) {
			// Prefabs.Make has already given a null public GameObject field a child, so this makes
			// "hud" only when that did not happen.
			if (menuLayerPrefab.hud == null) {
				menuLayerPrefab.hud = (GameObject)Prefabs.Child(menuLayerPrefab.transform, "hud", typeof(GameObject));
			}
			// Gamelogic.InitGameMode looks these three labels up under hud by name, so the names
			// here and there must stay the same.
			foreach (string label in new[] { "lbl_kills", "lbl_distance", "lbl_fuel" }) {
				Prefabs.Child(menuLayerPrefab.hud.transform, label, typeof(SpriteText));
			}
			// Value i is looked up as "Vehicle_" plus the name of eVehicleID value i, so the load
			// finds a prefab only when that name matches one that RegisterBundleAssets registered,
			// where vehicles[0] gets ID 1.
			for (int i = 1; i <= 8; i++) {
				FitVehicle(Resources.Load("Vehicle_" + (Vehicle.eVehicleID)i, typeof(GameObject)) as GameObject);
			}
			// The roads were registered by RegisterBundleAssets during RegisterAssets, so
			// Resources.Load finds each segment here.
			FillRoads();
		}
		// Each map gets the road segments that its Gamelogic hands to the RoadGenerator; only the
		// desert map passes true, which adds DesertSand.
		Engine.RegisterScene(2, "City", () => BuildMap(new[] { "RoadType_Urban_Normal", "RoadType_Urban_Crater", "RoadType_Urban_Cross", "RoadType_Urban_Tunnel" }, false));
		Engine.RegisterScene(3, "Desert", () => BuildMap(new[] { "RoadType_Desert_Normal", "RoadType_Desert_Normal_2" }, true));
		Engine.RegisterScene(4, "Winter", () => BuildMap(new[] { "RoadType_Winter_Normal" }, false));
	}

	/// <summary>
	/// The weapon's GameObject is registered as an asset under its "Weapon_" name.
	/// </summary>
	static void MakeWeapon(Weapon.eWeaponID id, int damage, float interval, float range, SoundManager.eSounds sound)
	{
		Weapon weapon = Prefabs.Make<Weapon>("Weapon_" + id);
		weapon.ID = id;
		weapon.damage = damage;
		weapon.fireInterval = interval;
		weapon.range = range;
		weapon.shootSound = sound;
		Engine.RegisterAsset(weapon.gameObject);
	}

	/// <summary>
	/// Makes a named child at a local position and returns the component added to it; inside an
	/// asset scope the child belongs to the prefab, and in BuildMap it belongs to the scene.
	/// </summary>
	static T Part<T>(Transform parent, string name, Vector3 pos) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		return go.AddComponent<T>();
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// The car: a rigidbody, a collider and a soft shadow under it.
	static void FitVehicle(GameObject car)
	{
		car.AddComponent<Rigidbody>().useGravity = false;
		// The box is centred 0.75 up with a height of 1.5, so it spans from y 0 to y 1.5 and its
		// bottom sits at the car's origin.
		Box(car, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		Part<SoftShadow>(car.transform, "shadow", Vector3.zero).gameObject.AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// Every zombie gets a trigger box of 1 by 2 by 1 centred one unit up, which spans y 0 to 2,
	/// plus a model with an Animation and a skinned renderer, and a shadow.
	/// </summary>
	static void Zombie(Transform road, RoadObject.eType type, float x, float z)
	{
		RoadObject ro = Part<RoadObject>(road, type.ToString(), new Vector3(x, 0, z));
		ro.type = type;
		Box(ro.gameObject, Vector3.up, new Vector3(1, 2, 1), true);
		ZombieScript visual = ro.gameObject.AddComponent<ZombieScript>();
		visual.animatedZombie = Part<Animation>(ro.transform, "model", Vector3.zero).gameObject;
		visual.zombiMat1 = visual.animatedZombie.AddComponent<SkinnedMeshRenderer>();
		visual.shadow = Part<MeshRenderer>(ro.transform, "shadow", Vector3.zero);
		visual.shadow.gameObject.AddComponent<SoftShadow>();
		if (type == RoadObject.eType.zombie_jumper) {
			// Only a jumper gets this extra trigger, a 0.4 cube one unit up and one unit ahead of
			// the zombie.
			Box(Part<ZombieJumperBlockTrigger>(ro.transform, "blockTrigger", Vector3.zero).gameObject, new Vector3(0, 1, 1), Vector3.one * 0.4f, true);
		}
	}

	/// <summary>
	/// Every decor piece, the coin included, gets both a MeshRenderer and a LensFlare.
	/// </summary>
	static void Decor<T>(Transform road, string name, float x, float z) where T : Component
	{
		T part = Part<T>(road, name, new Vector3(x, 0, z));
		part.gameObject.AddComponent<MeshRenderer>();
		part.gameObject.AddComponent<LensFlare>();
	}

	// Each segment: zombies of the map's kinds, a coin, a barrier at the side, randomized wrecks and the map's lights.
	static void FillRoads()
	{
		// Short local names for the zombie kinds, used only in the table below.
		var N = RoadObject.eType.zombie_normal;
		var S = RoadObject.eType.zombie_striker;
		var P = RoadObject.eType.zombie_pyro;
		var J = RoadObject.eType.zombie_jumper;
		// Each road lists its extra zombie kinds, added on top of three normal ones; the tunnel
		// has no extras.
		var content = new (string road, RoadObject.eType[] extra)[] {
			("RoadType_Urban_Normal", new[] { P }), ("RoadType_Urban_Crater", new[] { S }), ("RoadType_Urban_Cross", new[] { J }),
			("RoadType_Urban_Tunnel", new RoadObject.eType[0]), ("RoadType_Desert_Normal", new[] { J }),
			("RoadType_Desert_Normal_2", new[] { S, P }), ("RoadType_Winter_Normal", new[] { J, P }),
		};
		foreach (var c in content) {
			// The loaded road prefab itself is changed, so every segment built from it later
			// carries these objects.
			Transform road = (Resources.Load(c.road, typeof(GameObject)) as GameObject).transform;
			// The three normal zombies sit at the same spots on every segment: x -2, 0 and 2.5 at
			// z 30, 38 and 45.
			Zombie(road, N, -2, 30);
			Zombie(road, N, 0, 38);
			Zombie(road, N, 2.5f, 45);
			for (int i = 0; i < c.extra.Length; i++) {
				// The first extra goes to x 1, z 20, and the second to x -3, z 25; on
				// RoadType_Desert_Normal_2, for example, the striker stands at (1, 0, 20) and the
				// pyro at (-3, 0, 25).
				Zombie(road, c.extra[i], i == 0 ? 1 : -3, 20 + i * 5);
			}
			Decor<CoinRotateAnim>(road, "coin", 0, 25);
			// The barrier's kinematic rigidbody gives it contacts with a hanging jumper's block trigger.
			GameObject barrier = Box(Part<RoadObject>(road, "barrier", new Vector3(-4.5f, 0, 42)).gameObject, Vector3.up, Vector3.one, false).gameObject;
			barrier.AddComponent<Rigidbody>().isKinematic = true;
			Part<ObjectRandomizer>(road, "wreck", new Vector3(6, 0, 10)).gameObject.AddComponent<MeshRenderer>();
			// The tunnel's name also contains "Urban", so it gets the signal and the streetlight
			// as well as its own lamp.
			if (c.road.Contains("Urban")) {
				Decor<FlashLight>(road, "signal", -6, 5);
				Decor<FlickeringFlare>(road, "streetlight", 6, 20);
			}
			if (c.road.Contains("Tunnel")) {
				Decor<FlickeringColor>(road, "tunnelLamp", 0, 10);
			}
		}
		// A cinematic shot and grabbing arms on the crossing and the first desert road.
		foreach (string name in new[] { "RoadType_Urban_Cross", "RoadType_Desert_Normal" }) {
			Transform road = (Resources.Load(name, typeof(GameObject)) as GameObject).transform;
			// The area's trigger is 10 wide and 1 deep, lying across the road at z 10.
			CinematicArea area = Part<CinematicArea>(road, "cinematicArea", new Vector3(0, 0, 10));
			Box(area.gameObject, Vector3.up, new Vector3(10, 2, 1), true);
			// The shot is a bare child GameObject placed at (5, 3, 5) from the area; cameraShots
			// and followCar each hold one entry, and chance is 0.5.
			GameObject shot = (GameObject)Prefabs.Child(area.transform, "shot", typeof(GameObject));
			shot.transform.localPosition = new Vector3(5, 3, 5);
			area.cameraShots = new[] { shot };
			area.followCar = new[] { true };
			area.chance = 0.5f;
			ZombieArms arms = Part<ZombieArms>(road, "zombieArms", new Vector3(-5.5f, 0, 15));
			// The arms list gets one animated arm.
			arms.arms.Add(Part<Animation>(arms.transform, "arm", Vector3.zero).gameObject);
		}
	}

	static void BuildMap(string[] roads, bool desert)
	{
		// BuildSceneBase makes the camera tagged MainCamera, and Camera.main on the next line
		// finds it, so this call must come first.
		CGame game = BuildSceneBase();
		Camera main = Camera.main;
		main.gameObject.AddComponent<CameraLogic>();
		// InitGameMode passes these names to the RoadGenerator.
		Add<Gamelogic>("Gamelogic").roadNames = roads;

		GameObject start = new GameObject("StartGameScene");
		start.AddComponent<StartGameScene>().doorExplosion = Part<ParticleSystem>(start.transform, "doorExplosion", Vector3.zero);
		GameObject startZombie = new GameObject("StartGameModeZombie");
		startZombie.transform.position = new Vector3(0, 0, 8);
		startZombie.AddComponent<StartGameModeZombie>().mesh = Part<MeshRenderer>(startZombie.transform, "mesh", Vector3.zero).gameObject;
		Box(startZombie, Vector3.up, new Vector3(1, 2, 1), true);

		GameObject splash = new GameObject("ZombieBloodRoadSplash");
		// The object stays inactive while pBlood is set, so its Awake, which Unity holds back
		// until activation, already sees the prefab; BuildSplash and BuildSceneBase use the same
		// pattern.
		splash.SetActive(false);
		splash.AddComponent<ZombieBloodRoadSplash>().pBlood = bloodDecalPrefab;
		splash.SetActive(true);
		Add<IngameMessageSystem>("IngameMessageSystem").p_IngameMessageGUI = ingameMessagePrefab;
		Add<ParticleManager>("ParticleManager").p_particles.AddRange(particlePrefabs);

		Fog fog = Add<Fog>("Fog");
		// The fog gets four layers, each an empty renderer child at the fog's origin.
		fog.layers = new Transform[4];
		for (int i = 0; i < 4; i++) {
			fog.layers[i] = Part<MeshRenderer>(fog.transform, "fogLayer" + i, Vector3.zero).transform;
		}
		// MipBias gets a single 256 by 256 texture.
		Add<MipBias>("MipBias").textures = new System.Collections.Generic.List<Texture2D> { new Texture2D(256, 256) };
		// The FPS counter draws through the GUI camera that BuildSceneBase gave CGame.
		Add<FPSCounter>("FPSCounter").gui = game.GUICamera;
		if (desert) {
			Add<DesertSand>("DesertSand").gameObject.AddComponent<MeshRenderer>();
		}
	}
}
