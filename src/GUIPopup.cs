using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the screens and popups: ok buttons chosen with the controller, and a back action.
/// The controller drives the top popup, or the menu screen when no popup is open.
/// </summary>
public class GUIPopup : MonoBehaviour
{
	protected int _selectedOkButton = -1;
	protected List<UIButton> _okButtons = new List<UIButton>();
	protected Action _backAction;

	public GameObject blackBehind;

	protected virtual void Awake()
	{
		UController.OnButtonPressed -= OnControllerButton;
		UController.OnButtonPressed += OnControllerButton;
	}

	protected virtual void OnDestroy()
	{
		if (PopupLayer.popups.Remove(this)) {
			PopupLayer.ACTIVE_Z += PopupLayer.Z_STEP;
		}
	}

	// A tap (RELEASE) and the controller's OK both run the action.
	public static void InitButton(UIButton btn, Action action)
	{
		btn.OnPressInput = action;
		btn.AddInputDelegate((ref POINTER_INFO ptr) => {
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && (ptr.targetObj as UIButton).IsReleaseEnabled) {
				action();
			}
		});
	}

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

	private static void OnControllerButton(UController.eControlButton button)
	{
		List<GUIPopup> popups = PopupLayer.popups;
		GUIPopup top = popups.Count > 0 ? popups[popups.Count - 1] : (CGame.menuLayer != null ? CGame.menuLayer.screen : null);
		if (top != null) {
			top.OnButton(button);
		}
	}

	private void OnButton(UController.eControlButton button)
	{
		switch (button) {
			case UController.eControlButton.LEFT:
			case UController.eControlButton.UP:
			case UController.eControlButton.RIGHT:
			case UController.eControlButton.DOWN: {
				int step = (button == UController.eControlButton.LEFT || button == UController.eControlButton.UP) ? -1 : 1;
				// Hidden buttons are passed over; with no shown button that way the choice stays.
				int next = _selectedOkButton + step;
				while (next >= 0 && next < _okButtons.Count && !_okButtons[next].gameObject.activeInHierarchy) {
					next += step;
				}
				if (next >= 0 && next < _okButtons.Count) {
					_selectedOkButton = next;
				}
				ReInitByController();
				break;
			}
			case UController.eControlButton.OK: {
				if (_selectedOkButton >= 0 && _selectedOkButton < _okButtons.Count && _okButtons[_selectedOkButton].OnPressInput != null) {
					_okButtons[_selectedOkButton].OnPressInput();
				}
				break;
			}
			case UController.eControlButton.BACK: {
				if (_backAction != null) {
					_backAction();
				}
				break;
			}
		}
	}
}
