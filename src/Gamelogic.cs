/*
 * Runs the game on a map scene and is reachable through the static Instance. InitGameMode must
 * come first: it builds the car, the road generator, the GameMode and the HUD label references,
 * and until then Update does nothing. After that, each frame advances the GameMode and rewrites
 * the three HUD labels. A PAUSE from the controller is only flagged and is passed on to CGame in
 * LateUpdate. When GameMode ends a run, BackToGarage waits backToGarageDelay seconds and then
 * changes to the garage.
 */
using UnityEngine;
using System.Collections;

public class Gamelogic : MonoBehaviour
{
	public static Gamelogic Instance;

	public GameMode gameMode;
	public string[] roadNames;
	public float backToGarageDelay = 3;

	private SpriteText lbl_kills, lbl_distance, lbl_fuel;

	private bool pausePressed;

	void Awake()
	{
		Instance = this;
		// The handler is removed in OnDestroy, so a destroyed map scene stops getting controller
		// events.
		UController.OnButtonPressed += OnControllerButton;
	}

	void OnDestroy()
	{
		UController.OnButtonPressed -= OnControllerButton;
	}

	// PAUSE pauses a run in progress as losing focus does; the popup opens after this frame's BACK has gone by.
	void OnControllerButton(UController.eControlButton button)
	{
		if(button == UController.eControlButton.PAUSE && gameMode != null && gameMode.State == global::GameMode.eState.inprogress) pausePressed = true;
	}

	void LateUpdate()
	{
		if(!pausePressed) return;
		pausePressed = false;
		// The same OnApplicationPause message that losing focus sends, so both kinds of pause take
		// one path in CGame.
		CGame.Instance.SendMessage("OnApplicationPause", true);
	}

	// The player's car with the selected weapon at the start line, the road ahead and the HUD labels.
	public void InitGameMode()
	{
		Player player = CGame.Instance.player;
		// The car is made at the origin, which is the start line.
		Vehicle vehicle = Instantiate(CGame.Instance.GetVehiclePrefab(player.SelectedVehicleID), Vector3.zero, Quaternion.identity) as Vehicle;
		vehicle.AttachWeapon(CGame.Instance.GetWeaponPrefab(player.SelectedWeaponID));
		gameMode = new GameMode(vehicle, new RoadGenerator(roadNames));
		CameraLogic.Instance.AttachToVehicle(vehicle);
		Transform hud = CGame.menuLayer.hud.transform;
		// These names must match the labels that RegisterMapScenes put under hud.
		lbl_kills = hud.Find("lbl_kills").GetComponent<SpriteText>();
		lbl_distance = hud.Find("lbl_distance").GetComponent<SpriteText>();
		lbl_fuel = hud.Find("lbl_fuel").GetComponent<SpriteText>();
	}

	void Update()
	{
		if(gameMode == null) return;
		gameMode.Update();
		lbl_kills.SetText(string.Format(Localization.Localize("HUD_kills"), gameMode.kills));
		lbl_distance.SetText(string.Format(Localization.Localize("HUD_distance"), (int)gameMode.distance));
		lbl_fuel.SetText(string.Format(Localization.Localize("HUD_fuel"), (int)gameMode.vehicle.Fuel));
	}

	public void BackToGarage()
	{
		StartCoroutine(DoBackToGarage());
	}

	IEnumerator DoBackToGarage()
	{
		yield return new WaitForSeconds(backToGarageDelay);
		// Set before the scene change, so the garage scene can read which menu to show.
		CGame.lastGarageMenu = 1;
		CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
	}

	public static GameMode GameMode()
	{
		// Null on scenes without a Gamelogic, and also before InitGameMode has run.
		return Instance != null ? Instance.gameMode : null;
	}
}
