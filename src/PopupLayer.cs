using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupLayer : GUILayer
{
	public static float ACTIVE_Z = 0.0f;
	public static List<GUIPopup> popups = new List<GUIPopup>();
	public static Camera mainCamera;

	public IAPScreenGUI p_iapScreenGUI;

	private IAPScreenGUI iapScreenGUI;

	protected override void Awake()
	{
		base.Awake();
		mainCamera = layerCamera;
	}

	public void ShowCoinRewardGUI(string title, int reward)
	{
	}

	public void ShowWhatsNewGUI(List<string> lines)
	{
	}

	public bool HasTutorialGUI()
	{
		return false;
	}

	public bool HasIAPScreenGUI()
	{
		return iapScreenGUI != null;
	}

	public bool HasPausePopup()
	{
		return false;
	}

	public void ShowPauseGUI()
	{
	}

	public void ReInitPauseGUI()
	{
	}

	public void ShowDailyBonusGUI(DailyBonus dailyBonus)
	{
	}

	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return iapScreenGUI != null ? iapScreenGUI.GetComponentInChildren<UserCashInfoGUI>() : null;
	}

	public void ShowIAPScreenGUI()
	{
		if (iapScreenGUI == null) {
			iapScreenGUI = Open(p_iapScreenGUI);
			iapScreenGUI.Init();
		}
	}

	public void RefreshIAPScreenGUI()
	{
		if (iapScreenGUI != null) {
			iapScreenGUI.InitPackages();
		}
	}

	public void CloseIAPScreenGUI()
	{
		if (iapScreenGUI != null) {
			Destroy(iapScreenGUI.gameObject);
		}
		iapScreenGUI = null;
	}

	public void ShowInfoPopupGUI(string text)
	{
	}

	public void ShowNotEnoughMoneyGUI()
	{
	}

	public void RefreshMapGUI()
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

	public void RefreshWeaponPopupOkButtons()
	{
	}

	public IEnumerator ShowCheck18GUI()
	{
		yield return null;
	}

	public IEnumerator ShowCheckCloudGUI()
	{
		yield return null;
	}

	public void ShowTutorialGUI(Tutorial.eIngameID id, string title, string desc)
	{
	}
}
