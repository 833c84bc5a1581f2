/*
 * Shows one full screen at a time: each Show method destroys the current screen, opens the prefab
 * through the base layer, initialises it and keeps it in screen. The Refresh methods act only when
 * screen has the matching type, so they can be called at any moment. The layer also owns the HUD
 * and fade objects, both hidden on wake, and shares its camera through the static mainCamera.
 */
using UnityEngine;
using System.Collections;

public class MenuLayer : GUILayer
{
	public static Camera mainCamera;

	public GameObject hud;
	public GameObject fade;

	public MainMenuGUI p_mainMenuGUI;
	public GarageGUI p_garageGUI;
	public StartGameModeGUI p_startGameModeGUI;

	[System.NonSerialized]
	public GUIPopup screen;

	protected override void Awake()
	{
		base.Awake();
		mainCamera = layerCamera;
		if (hud != null) {
			hud.SetActive(false);
		}
		if (fade != null) {
			fade.SetActive(false);
		}
	}

	private void CloseScreen()
	{
		if (screen != null) {
			// Unity's Destroy takes effect at the end of the frame, so the old screen still exists
			// while the new one opens; screen itself is cleared at once.
			Destroy(screen.gameObject);
		}
		screen = null;
	}

	public void ShowMainMenuGUI()
	{
		CloseScreen();
		MainMenuGUI gui = Open(p_mainMenuGUI);
		gui.Init();
		screen = gui;
	}

	public void ShowGarageGUI()
	{
		CloseScreen();
		GarageGUI gui = Open(p_garageGUI);
		gui.Init();
		screen = gui;
	}

	public void ShowStartGameModeGUI()
	{
		CloseScreen();
		StartGameModeGUI gui = Open(p_startGameModeGUI);
		gui.Init();
		screen = gui;
	}

	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		// Searches only inside the current screen, so it returns null when no screen is open or
		// the screen has no cash panel.
		return screen != null ? screen.GetComponentInChildren<UserCashInfoGUI>() : null;
	}

	public void RefreshGarageGUI()
	{
		GarageGUI garage = screen as GarageGUI;
		if (garage != null) {
			garage.Refresh();
		}
	}

	public void RefreshGarageGUI_EnergiePanel()
	{
		GarageGUI garage = screen as GarageGUI;
		if (garage != null) {
			garage.RefreshEnergiePanel();
		}
	}

	public void RefreshUserCashInfoGUI()
	{
		UserCashInfoGUI cashInfo = GetUserCashInfoGUI();
		if (cashInfo != null) {
			cashInfo.Refresh();
		}
	}

	public void RefreshLocalization()
	{
		MainMenuGUI mainMenu = screen as MainMenuGUI;
		if (mainMenu != null) {
			mainMenu.InitLabels();
		}
		// Does nothing unless the garage is the open screen.
		RefreshGarageGUI();
	}

	public void RefreshResults1GUILevel()
	{
	}

	public void RefreshResults1OkButtons()
	{
	}

	public void RefreshResultsGUI_GameCenterButton()
	{
	}

	public void RefreshResultsGUI_GameCenterFriends()
	{
	}

	public void RefreshResultsGUILevel()
	{
	}

	public void RefreshStartGameModeGUIOkButtons()
	{
		StartGameModeGUI gui = screen as StartGameModeGUI;
		if (gui != null) {
			gui.InitOkButtons();
		}
	}

	// The fade covers the screen for a moment in real time (the game may be paused), then stays only when fading out.
	public IEnumerator ShowFadeGUI(bool fadeIn)
	{
		fade.SetActive(true);
		// Example: started at 12.0 s real time, the loop yields each frame until 12.3 s, and only
		// then the overlay is hidden for fadeIn true or left shown for false.
		float end = Time.realtimeSinceStartup + 0.3f;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
		fade.SetActive(!fadeIn);
	}

	public void SetHUDEnabled(bool enabled)
	{
		if (hud != null) {
			hud.SetActive(enabled);
		}
	}

	public void SetHUDStartGame()
	{
		SetHUDEnabled(true);
	}
}
