using UnityEngine;
using System.Collections.Generic;

public class MainMenuGUI : GUIPopup
{
	public SpriteText lbl_title;
	public UIButton btn_play;

	public void Init()
	{
		lbl_title.SetText(Localization.Localize("MAINMENU_title").ToUpper());
		btn_play.spriteText.SetText(Localization.Localize("BUTTON_play"));
		InitOkButtons(new List<UIButton> { btn_play }, 0);
	}
}
