/*
 * Shows the player's cash, formatted by Util.FormatCash, and a shop button that plays a menu sound
 * and opens the IAP screen; the label updates only when Refresh is called.
 */
using UnityEngine;

public class UserCashInfoGUI : MonoBehaviour
{
	public SpriteText lbl_cash;
	public UIButton btn_shop;

	public void Init()
	{
		btn_shop.spriteText.SetText(Localization.Localize("BUTTON_shop"));
		GUIPopup.InitButton(btn_shop, OnShop);
		Refresh();
	}

	public void HideIAPButton()
	{
		if (btn_shop != null) {
			btn_shop.gameObject.SetActive(false);
		}
	}

	public void Refresh()
	{
		lbl_cash.SetText(Util.FormatCash(CGame.Instance.player.Cash));
	}

	private void OnShop()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.ShowIAPScreenGUI();
	}
}
