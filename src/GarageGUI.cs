using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The garage: the cash panel with its shop button, the energy panel while energy is in use, and the drive button.
/// </summary>
public class GarageGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_energy;
	public UIButton btn_drive;
	public UserCashInfoGUI userCashInfoGUI;

	public void Init()
	{
		userCashInfoGUI.Init();
		InitButton(btn_drive, OnDrive);
		InitOkButtons(new List<UIButton> { btn_drive, userCashInfoGUI.btn_shop }, 0);
		Refresh();
	}

	public void Refresh()
	{
		lbl_title.SetText(Localization.Localize("GARAGE_title").ToUpper());
		btn_drive.spriteText.SetText(Localization.Localize("BUTTON_drive"));
		userCashInfoGUI.Refresh();
		RefreshEnergiePanel();
	}

	public void RefreshEnergiePanel()
	{
		Player player = CGame.Instance.player;
		lbl_energy.gameObject.SetActive(CGame.HasEnergySystem);
		lbl_energy.SetText(string.Format(Localization.Localize("GARAGE_energy"), player.GetEnergy(), player.GetMaxEnergy()));
	}

	private void OnDrive()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.Instance.ChangeScene(CGame.Instance.player.MapId);
	}
}
