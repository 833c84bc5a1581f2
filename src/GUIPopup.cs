using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the screens and popups: ok buttons chosen with the controller, and a back action.
/// </summary>
public class GUIPopup : MonoBehaviour
{
	protected int _selectedOkButton = -1;
	protected List<UIButton> _okButtons = new List<UIButton>();
	protected Action _backAction;

	public GameObject blackBehind;

	protected void InitOkButtons(List<UIButton> buttons, int selectedIndex)
	{
		_okButtons = buttons;
		_selectedOkButton = selectedIndex;
	}

	protected void InitBackButton(Action back)
	{
		_backAction = back;
	}

	protected void BlackGUIBehind()
	{
		if (blackBehind != null) {
			blackBehind.SetActive(true);
		}
	}

	protected virtual void ReInitByController()
	{
	}
}
