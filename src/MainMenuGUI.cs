/*
 * Main menu screen with a title and a Play button. Play sounds the click, sets the last garage
 * menu, opens the garage and then checks for a daily bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuGUI : GUIPopup
{
	public SpriteText lbl_title;
	public UIButton btn_play;

	public void Init()
	{
		InitLabels();
		InitButton(btn_play, OnPlay);
		InitOkButtons(new List<UIButton> { btn_play }, 0);
	}

	/// <summary>
	/// Public so the menu layer can relabel an open main menu after a language change.
	/// </summary>
	public void InitLabels()
	{
		lbl_title.SetText(Localization.Localize("MAINMENU_title").ToUpper());
		btn_play.spriteText.SetText(Localization.Localize("BUTTON_play"));
	}

	private void OnPlay()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.lastGarageMenu = 1;
		CGame.menuLayer.ShowGarageGUI();
		CGame.Instance.CheckDailyBonus();
	}
}
