/*
 * End-to-end tests of a run. ToMap boots to the garage, can give a weapon, marks the tutorials
 * seen, and loads the map scene. StartRun taps start and runs one simulated second. Engine.Step
 * and Engine.Run advance simulated time. Spawn places road-object prefabs taken from two road
 * bundles. The tests check the log, screen text, camera, time scale, car state and the sound
 * manager's child sources.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	static Player P => CGame.Instance.player;
	static GameMode Mode => Gamelogic.GameMode();
	static Vehicle Car => Mode.vehicle;
	static Camera Cam => Camera.main;

	// Boots to the garage and loads the player's map, as the garage's drive button does.
	static void ToMap(Map.eMapId map = Map.eMapId.city, Weapon.eWeaponID weapon = Weapon.eWeaponID.None)
	{
		Game.ToGarage();
		if (weapon != Weapon.eWeaponID.None) {
			// An entry in ownedWeapons, here a one-element array, gives the player the weapon
			// without buying it.
			P.ownedWeapons[weapon] = new int[1];
		}
		P.SelectedWeaponID = weapon;
		P.MapId = map;
		// The tutorials hold the game; only the start test sees them.
		P.IngameTutorialStart = P.IngameTutorialSteering = P.IngameTutorialJumper = true;
		CGame.Instance.ChangeScene(P.MapId);
		// 0.2 s of simulated time lets the map scene finish loading before the test goes on.
		Engine.Run(0.2f);
	}

	static void StartRun()
	{
		Game.Do("tap btn_start");
		Engine.Run(1);
	}

	// Closes the start and steering tutorials, which hold the game.
	internal static void CloseTutorials()
	{
		Game.Do("tap btn_ok");
		// 2.5 s passes between the two OK taps, so the second tutorial has time to show before it
		// is closed.
		Engine.Run(2.5f);
		Game.Do("tap btn_ok");
	}

	// An empty road: the segments' own zombies are put away.
	static void ClearZombies()
	{
		// FindObjectsOfType returns only active objects, so this hides the zombies placed so far.
		// Objects spawned later are not affected.
		foreach (RoadObject ro in Object.FindObjectsOfType<RoadObject>()) ro.gameObject.SetActive(false);
	}

	static RoadObject Spawn(RoadObject.eType type, Vector3 pos)
	{
		string[] roads = { "RoadType_Winter_Normal", "RoadType_Desert_Normal_2" };
		// Inactive children are searched too (true). First takes the first prefab of the type
		// across both bundles and throws if neither bundle has one.
		RoadObject prefab = roads.SelectMany(r => CGame.Instance.getRoadFromBundle(r).GetComponentsInChildren<RoadObject>(true)).First(r => r.type == type);
		RoadObject ro = Object.Instantiate(prefab, pos, Quaternion.identity) as RoadObject;
		// A copied prefab is inert until Activate is called.
		ro.Activate();
		return ro;
	}

	static SoundManager Sound => SoundManager.Instance;
	/// <summary>
	/// Returns false when the named source does not exist, as well as when it exists but is not
	/// playing.
	/// </summary>
	static bool Playing(string source) => Sound.transform.Find(source) != null && Sound.transform.Find(source).GetComponent<AudioSource>().isPlaying;

	[Fact]
	public void SceneChange_LoadsPlayersMap_MusicFollows_GarageDestroysSounds()
	{
		// The desert map loads as level 3 and the garage as level 1. Going back to the garage
		// removes the looping skid sound and switches to menu music.
		ToMap(Map.eMapId.desert);
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotNull(Object.FindObjectOfType<DesertSand>());
		Assert.True(Playing("ingameMusic"));
		Assert.False(Playing("menuMusic"));
		Sound.Play2DSound(SoundManager.eSounds.Ingame_Skid, Sound.transform, 1, 1, true);
		CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
		Engine.Run(0.1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(Sound.transform.Find("Audio: Ingame_Skid"));
		Assert.True(Playing("menuMusic"));
		Assert.False(Playing("ingameMusic"));
	}

	[Fact]
	public void Start_ButtonLaunchesCar_CameraStartMode_BulletTime_HUD()
	{
		ToMap();
		P.IngameTutorialStart = P.IngameTutorialSteering = false;
		Assert.Contains("[btn_start] Start", Game.Screen());
		Assert.False(CGame.menuLayer.hud.activeSelf);
		Game.Do("tap btn_start");
		Assert.Equal(GameMode.eState.inprogress, Mode.State);
		Engine.Run(0.1f);
		// In start mode the camera sits at (0, 0.5, 0). Within 50 steps bullet time drops the time
		// scale to 0.1. The tutorials then freeze it at 0 until both are closed.
		Assert.Equal(new Vector3(0, 0.5f, 0), Cam.transform.position);
		Assert.True(Car.Position.y > 0);
		bool slow = false;
		for (int i = 0; i < 50; i++) { Engine.Step(); slow |= Time.timeScale == 0.1f; }
		Assert.True(slow);
		Engine.Run(3);
		Assert.Equal(0, Time.timeScale);
		CloseTutorials();
		Assert.True(P.IngameTutorialStart && P.IngameTutorialSteering);
		Assert.Equal(1, Time.timeScale);
		Assert.True(CGame.menuLayer.hud.activeSelf);
		Assert.DoesNotContain("btn_start", Game.Screen());
		Assert.False(Object.FindObjectOfType<StartGameScene>() != null);
	}

	[Fact]
	public void Driving_SpeedsUp_Steers_DrainsFuel_CameraFollows()
	{
		ToMap();
		StartRun();
		bool groaned = false;
		// The step happens in the loop's iterator, so 250 steps run and any step that creates
		// zombieSfx counts as a groan.
		for (int i = 0; i < 250; i++, Engine.Step()) groaned |= Sound.transform.Find("zombieSfx") != null;
		Assert.True(groaned);
		// The shadow stays under the car at height 0.08. After 250 steps the car is at maxSpeed
		// and the camera is behind it within its configured z offset.
		Assert.Equal(new Vector3(Car.Position.x, 0.08f, Car.Position.z), Car.transform.Find("shadow").position);
		Assert.Equal(Car.vParams.maxSpeed, Car.vPhysics.currentSpeed);
		Assert.True(Car.Fuel < 95);
		Assert.InRange(Cam.transform.position.z - Car.Position.z, Car.vParams.cameraOffset.z - 2, Car.vParams.cameraOffset.z + 0.5f);
		Engine.Hold(KeyCode.LeftArrow);
		Engine.Run(0.3f);
		Assert.True(Playing("carSkiddingLoop"));
		Engine.Release(KeyCode.LeftArrow);
		Engine.Step();
		Assert.False(Playing("carSkiddingLoop"));
		// Left arrow moves the car to negative x. D then moves it past +1, and the skid loop plays
		// only while steering is held.
		Assert.True(Car.Position.x < -1);
		Engine.Hold(KeyCode.D);
		Engine.Run(0.6f);
		Engine.Release(KeyCode.D);
		Assert.True(Car.Position.x > 1);
		Assert.Contains("Fuel", Game.Screen());
	}

	[Fact]
	public void CinematicArea_TriggersShotAndBulletTime()
	{
		ToMap();
		StartRun();
		CinematicArea prefab = CGame.Instance.getRoadFromBundle("RoadType_Desert_Normal").GetComponentInChildren<CinematicArea>();
		CinematicArea area = Object.Instantiate(prefab, Car.Position + Vector3.forward * 10, Quaternion.identity) as CinematicArea;
		// A chance of 1 makes the area trigger for sure. The loop stops at the first change of
		// time scale or after 150 steps.
		area.chance = 1;
		for (int i = 0; i < 150 && Time.timeScale == 1; i++) Engine.Step();
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Equal(30, Cam.fieldOfView);
		Assert.Equal(area.transform.position + new Vector3(5, 3, 5), Cam.transform.position);
		Engine.Run(1);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Zombies_HealthByType_CarKills_StrikerCharges_PyroHurtsCar()
	{
		ToMap();
		ClearZombies();
		// Zombies spawned far off at (-30, 0, 500) have health 5, 5, 7 and 4 by type and do not
		// reach the car.
		Assert.Equal(new[] { 5, 5, 7, 4 }, new[] { RoadObject.eType.zombie_normal, RoadObject.eType.zombie_striker, RoadObject.eType.zombie_pyro, RoadObject.eType.zombie_jumper }
			.Select(t => Spawn(t, new Vector3(-30, 0, 500)).zombie.Health()));
		// The striker charges from z 90 to below 60. The car runs over it and the pyro at z 20,
		// giving 2 kills, and the pyro takes the car from 100 to 80 life.
		RoadObject striker = Spawn(RoadObject.eType.zombie_striker, new Vector3(0, 0, 90));
		Spawn(RoadObject.eType.zombie_pyro, new Vector3(0, 0, 20));
		StartRun();
		Engine.Run(3);
		Assert.True(striker.transform.position.z < 60);
		Assert.Equal(2, Mode.kills);
		Assert.Equal(80, Car.Life);
		Assert.Contains("Zombie killed by car: zombie_pyro", Engine.Log);
		Assert.Contains("Kills 2", Game.Screen());
	}

	[Fact]
	public void Zombies_WaitForTheStart()
	{
		ToMap(Map.eMapId.desert);
		// Five seconds on the map without tapping start bring no kills and no damage.
		Engine.Run(5);
		Assert.Equal(0, Mode.kills);
		Assert.Equal(100, Car.Life);
	}

	// Unity sends trigger messages only where one side has a rigidbody: a striker passing a jumper's block trigger is no contact.
	[Fact]
	public void Triggers_ZombiesDoNotSetEachOtherOff()
	{
		ToMap();
		ClearZombies();
		StartRun();
		Vector3 p = Car.Position + new Vector3(-4, 0, 60);
		RoadObject jumper = Spawn(RoadObject.eType.zombie_jumper, p);
		Spawn(RoadObject.eType.zombie_striker, p + new Vector3(-0.5f, 0, 0.9f));
		Engine.Run(0.1f);
		Assert.True(jumper.IsAlive);
		Assert.Equal(0, Mode.kills);
	}

	[Fact]
	public void Zombies_NormalOnesIdleWalkOrRunWhenSpotted()
	{
		ToMap();
		ClearZombies();
		// Twelve normal zombies, each checked one step after the run starts, show at least three
		// different animations between them.
		var anims = Enumerable.Range(0, 12).Select(i => Spawn(RoadObject.eType.zombie_normal, new Vector3(i, 0, 30))).ToList();
		Mode.ChangeState(GameMode.eState.inprogress);
		Engine.Step();
		var playing = anims.Select(r => new[] { "idle", "shamble", "walk", "zombieRun" }.First(a => r.GetComponent<ZombieScript>().animatedZombie.animation.IsPlaying(a))).Distinct().ToList();
		Assert.True(playing.Count >= 3);
	}

	[Fact]
	public void Weapon_ShootsZombieAhead_KillScoresAndMakesParticles()
	{
		ToMap(weapon: Weapon.eWeaponID.MachineGun);
		ClearZombies();
		// In the first second the gun kills the zombie ahead and leaves the one behind the car at
		// full health. Each kill scores 100.
		RoadObject z = Spawn(RoadObject.eType.zombie_normal, new Vector3(4, 0, 30));
		RoadObject behind = Spawn(RoadObject.eType.zombie_normal, new Vector3(4, 0, -5));
		StartRun();
		Assert.Equal(0, z.zombie.Health());
		Assert.Equal(5, behind.zombie.Health());
		Assert.Equal(1, Mode.kills);
		Assert.Equal(100, Mode.score);
		Assert.Contains("Zombie killed by weapon MachineGun: zombie_normal", Engine.Log);
		Assert.NotNull(GameObject.Find("fxBloodImpactShot(Clone)"));
	}

	[Fact]
	public void FlameThrower_BurnsZombie()
	{
		ToMap(weapon: Weapon.eWeaponID.FlameThrower);
		ClearZombies();
		RoadObject z = Spawn(RoadObject.eType.zombie_pyro, new Vector3(4, 0, 14));
		StartRun();
		Assert.Equal(0, z.zombie.Health());
		Assert.Equal(1, Mode.kills);

		// Spawned again behind the car and set alight, it burns from full health.
		z.transform.position = Car.Position + new Vector3(4, 0, -10);
		z.gameObject.SetActive(true);
		z.Activate();
		z.zombie.Burn();
		Engine.Step();
		Assert.Equal(7, z.zombie.Health());
	}

	// Jumpers jump onto the car beside them, hang on and fall off after 15 s or when the car dies.
	static RoadObject JumperOnCar()
	{
		StartRun();
		Engine.Run(1);
		ClearZombies();
		// A jumper 6 units to the left and 8 ahead is on the car within 1.5 s, held at the left
		// jump position.
		RoadObject j = Spawn(RoadObject.eType.zombie_jumper, Car.Position + new Vector3(-6, 0, 8));
		Engine.Run(1.5f);
		Assert.Equal(1, Car.vPhysics.GetZombiesOnCar(0));
		Assert.Equal(Car.Position + Car.vPhysics.GetZombieJumpPosition_Left(0), j.transform.position);
		return j;
	}

	[Fact]
	public void Jumper_HangsOn_FallsOffAfter15s()
	{
		ToMap();
		RoadObject j = JumperOnCar();
		// Extra fuel keeps the run going, so the jumper is still on at 12 s and has fallen off by
		// 17 s.
		Car.Fuel = 1000;
		Engine.Run(12);
		Assert.True(j.gameObject.activeSelf);
		Engine.Run(5);
		Assert.False(j.gameObject.activeSelf);
		Assert.Equal(0, Car.vPhysics.GetZombiesOnCar(0));
	}

	[Fact]
	public void Jumper_FallsOffWhenCarDies()
	{
		ToMap();
		RoadObject j = JumperOnCar();
		Car.Life = 0;
		Engine.Run(1.5f);
		Assert.False(j.gameObject.activeSelf);
		Assert.Equal(0, Car.vPhysics.GetZombiesOnCar(0));
	}

	[Fact]
	public void Jumper_KilledOnCar_LeavesTheCarWhenItsSegmentPasses()
	{
		ToMap();
		RoadObject j = JumperOnCar();
		// Reparented to a road segment, the killed jumper is removed from the car when the car
		// moves 500 units on and passes that segment.
		j.transform.parent = Object.FindObjectOfType<Road>().transform;
		j.zombie.OnShot(10, Car.Position);
		Car.transform.position += Vector3.forward * 500;
		Engine.Step();
		Assert.Equal(0, Car.vPhysics.GetZombiesOnCar(0));
	}

	[Fact]
	public void Jumper_HittingRoadObjectDies()
	{
		ToMap();
		RoadObject j = JumperOnCar();
		int kills = Mode.kills;
		RoadObject barrier = CGame.Instance.getRoadFromBundle("RoadType_Winter_Normal").GetComponentsInChildren<RoadObject>(true).First(r => r.name == "barrier");
		// A barrier 2.5 to the left hits the jumper on the left side. That counts as one more kill
		// and scores 100.
		Object.Instantiate(barrier, Car.Position + new Vector3(-2.5f, 0, 15), Quaternion.identity);
		Engine.Run(1.5f);
		Assert.Equal(kills + 1, Mode.kills);
		Assert.Equal(100, Mode.score);
	}

	[Fact]
	public void Missions_CompletedMissionShowsQueuedMessagesForTwoSeconds()
	{
		ToMap();
		// Progress index 1 tracks HitZombie. 4 then 1 more makes 5 and completes it. Completion
		// messages queue up and each stays for about two seconds.
		Missions.OnEvent(Missions.eMissionType.HitZombie, 4);
		Assert.Equal(4, Missions.GetProgress(1));
		Missions.OnEvent(Missions.eMissionType.HitZombie, 1);
		Missions.OnEvent(Missions.eMissionType.KillZombie_AnyType, 10);
		Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_AnyType, 5);
		CGame.menuLayer.SetHUDEnabled(true);
		Engine.Step();
		Assert.Contains("MISSION COMPLETED: RUN OVER 5 ZOMBIES", Game.Screen());
		Engine.Run(2.1f);
		Assert.Contains("MISSION COMPLETED: KILL 10 ZOMBIES", Game.Screen());
		Assert.DoesNotContain("RUN OVER", Game.Screen());
		Engine.Run(4.2f);
		Assert.DoesNotContain("MISSION", Game.Screen());
		Assert.Equal(5, Missions.GetProgress(1));
	}

	[Fact]
	public void Missions_SpecificGunCountsOnlyThatGun_ListKeptUntilCleared()
	{
		Game.ToGarage();
		P.Level = 4;
		// At level 4 the first mission needs a specific gun. A ShotGun kill doesn't count and a
		// MachineGun kill does.
		Missions.LoadMissions(4);
		Assert.Equal(Missions.eMissionType.KillZombieWithGun_Specific, Missions.current[0].type);
		Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_Specific, (int)Weapon.eWeaponID.ShotGun);
		Assert.Equal(0, Missions.GetProgress(0));
		Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_Specific, (int)Weapon.eWeaponID.MachineGun);
		Assert.Equal(1, Missions.GetProgress(0));
		// A saved MissionList for the level overrides the goal, here 99. ClearSaveData removes it,
		// so the level's default goal of 12 comes back.
		PlayerPrefs.SetString("MissionList", "4|1,99,0");
		Missions.LoadMissions(4);
		Assert.Equal(99, Missions.current[0].goal);
		Missions.ClearSaveData();
		Missions.LoadMissions(4);
		Assert.Equal(12, Missions.current[0].goal);
	}

	[Fact]
	public void RunEnd_OutOfFuel_RecordsTotals_EndMusic_BackToGarage()
	{
		ToMap(weapon: Weapon.eWeaponID.MachineGun);
		StartRun();
		Engine.Run(5);
		for (int i = 0; i < 10; i++) Car.addNitroAfterShootTarget();
		Car.Fuel = 0;
		// Zero fuel ends the run on the next step. The run's stats are submitted, with Total_KM at
		// 0 for such a short drive, and the player's records take the run's totals. About 3.2 s
		// later the game is back in the garage with lastGarageMenu set to 1.
		Engine.Step();
		int kills = Mode.kills;
		Assert.False(Playing("beastLoop"));
		foreach (string stat in new[] { "City_Score = " + Mode.score, "City_Distance = " + (int)Mode.distance, "City_ZombiesKilled = " + kills, "Total_ZombiesKilled = " + kills, "Total_KM = 0" }) {
			Assert.Contains("Kongregate stat " + stat, Engine.Log);
		}
		Assert.Equal(GameMode.eState.ended, Mode.State);
		Assert.True(kills > 0);
		Assert.True(Playing("endGameMusic"));
		Assert.Equal(kills, P.ZombiesKilled);
		Assert.Equal(kills, P.ZombiesKilledInOneRunMax);
		Assert.True(P.DrivenDistance > 50);
		Assert.Equal(P.DrivenDistance, P.DistanceRecord);
		Assert.Equal(Mode.score, P.HiScore);
		Engine.Run(3.2f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, CGame.lastGarageMenu);
		Assert.Equal(kills, CGame.Instance.player.ZombiesKilled);
	}

	[Fact]
	public void Escape_PausesRun_MusicAndSkidWithIt_EscapeResumes()
	{
		ToMap();
		StartRun();
		Engine.Hold(KeyCode.LeftArrow);
		// Escape pauses the run: the resume button shows, the popup sound plays, music stops and
		// the held skid loop is muted. A second Escape resumes at time scale 1.
		Game.Do("key Escape");
		Assert.Equal(GameMode.eState.paused, Mode.State);
		Assert.Contains("[btn_resume]", Game.Screen());
		Assert.NotNull(Sound.transform.Find("Audio: Menu_Show_Metal_Popup"));
		Assert.False(Playing("ingameMusic"));
		Assert.True(Sound.transform.Find("carSkiddingLoop").GetComponent<AudioSource>().mute);
		Game.Do("key Escape");
		Assert.Equal(GameMode.eState.inprogress, Mode.State);
		Assert.True(Playing("ingameMusic"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FPSCounter_ShownAndTappedOnScreen()
	{
		ToMap();
		Engine.Run(0.5f);
		// The FPS counter is drawn as a tappable label, and tapping it turns off the GUI camera.
		Assert.Contains("[50.0] (OnGUI)", Game.Screen());
		Game.Do("tap 50.0");
		Assert.False(CGame.Instance.GUICamera.enabled);
	}

	[Fact]
	public void RunEnd_CarDead_DeathCamera()
	{
		ToMap();
		StartRun();
		// Zero life ends the run within half a second, switches to the death camera's 60 field of
		// view and writes the cause to the log.
		Car.Life = 0;
		Engine.Run(0.5f);
		Assert.Equal(GameMode.eState.ended, Mode.State);
		Assert.Equal(60, Cam.fieldOfView);
		Assert.Contains("Run ended (car dead)", string.Join("\n", Engine.Log));
	}

	[Fact]
	public void Controls_KeysSendButtonEvents_JoystickConnects()
	{
		Game.ToGarage();
		var got = new System.Collections.Generic.List<UController.eControlButton>();
		bool connected = false;
		// Return and Space both give OK, and Escape gives PAUSE followed by BACK. A joystick added
		// to JoystickNames is reported as connected within 1.1 s.
		UController.OnButtonPressed = b => got.Add(b);
		UController.OnControllerConnected = c => connected = c;
		foreach (KeyCode k in new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Space, KeyCode.Escape }) Game.Do("key " + k);
		Assert.Equal(new[] { UController.eControlButton.LEFT, UController.eControlButton.RIGHT, UController.eControlButton.OK, UController.eControlButton.OK, UController.eControlButton.PAUSE, UController.eControlButton.BACK }, got);
		Engine.JoystickNames = new[] { "pad" };
		Engine.Run(1.1f);
		Assert.True(connected);
		Assert.True(UController.Instance.IsControllerConnected);
	}
}
