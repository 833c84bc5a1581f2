using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The plain popup with data: a title, a text, an OK and, where needed, a second button, each with an action.
/// The OK button is named and labelled after its word (btn_yes, BUTTON_yes), so that each popup's button has its own name.
/// Either button closes the popup before its action runs; back runs the second action if there is one, else OK's.
/// </summary>
public class PopupGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	public UIButton btn_ok;
	public UIButton btn_no;

	private string okWord;
	private Action okAction;
	private Action noAction;

	public void Init(string title, string text, string okButton, Action ok, Action no)
	{
		okWord = okButton;
		btn_ok.name = "btn_" + okButton;
		okAction = ok;
		noAction = no;
		lbl_title.SetText(title);
		lbl_text.SetText(text);
		InitButtonTexts();
		btn_no.gameObject.SetActive(no != null);
		InitButton(btn_ok, OnOk);
		InitButton(btn_no, OnNo);
		InitOkButtons(no != null ? new List<UIButton> { btn_ok, btn_no } : new List<UIButton> { btn_ok }, 0);
		InitBackButton(no != null ? (Action)OnNo : OnOk);
		BlackGUIBehind();
	}

	public void InitButtonTexts()
	{
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_" + okWord));
		btn_no.spriteText.SetText(Localization.Localize("BUTTON_no"));
	}

	private void OnOk()
	{
		Close(okAction);
	}

	private void OnNo()
	{
		Close(noAction);
	}

	private void Close(Action action)
	{
		SoundManager.Instance.PlayMenuButtonSound();
		Destroy(gameObject);
		if (action != null) {
			action();
		}
	}
}
