using UnityEngine;
using System.Collections;

public class MenuLayer : GUILayer
{
	public static Camera mainCamera;

	public GameObject hud;

	public MainMenuGUI p_mainMenuGUI;
	public StartGameModeGUI p_startGameModeGUI;

	private GUIPopup screen;

	protected override void Awake()
	{
		base.Awake();
		mainCamera = layerCamera;
		if (hud != null) {
			hud.SetActive(false);
		}
	}

	private void CloseScreen()
	{
		if (screen != null) {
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
		return screen != null ? screen.GetComponentInChildren<UserCashInfoGUI>() : null;
	}

	public void RefreshGarageGUI()
	{
	}

	public void RefreshGarageGUI_EnergiePanel()
	{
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

	public IEnumerator ShowFadeGUI(bool fadeIn)
	{
		yield return null;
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
