/*
 * Each Init raises a static counter, which outlives the popup, localizes the start button and
 * sends both its RELEASE input and OnPressInput to StartRun. StartRun sets the game mode in
 * progress, passes its vehicle to StartGameScene.Action and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;

// The map's start screen: its start button starts the run.
public class StartGameModeGUI : GUIPopup
{
	public static int timesShownSinceSceneLoad = 0;

	public UIButton btn_start;

	public void Init()
	{
		timesShownSinceSceneLoad++;
		btn_start.Text = Localization.Localize("BUTTON_start");
		btn_start.AddInputDelegate(OnBtn_Start_Input);
		btn_start.OnPressInput = StartRun;
		InitOkButtons();
	}

	public void InitOkButtons()
	{
		InitOkButtons(new List<UIButton>() { btn_start }, 0);
	}

	void OnBtn_Start_Input(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
			StartRun();
	}

	void StartRun()
	{
		GameMode gm = Gamelogic.GameMode();
		gm.ChangeState(GameMode.eState.inprogress);
		FindObjectOfType<StartGameScene>().Action(gm.vehicle);
		Destroy(gameObject);
	}
}
