/*
 * Opens popups on the popup layer. OnOpen places each one a further Z_STEP along z and records it
 * in popups, and most Show methods build a PopupGUI from a title, a text, a button word and close
 * actions. Some popups also change game state: pause and tutorial set Time.timeScale to 0 until
 * their OK, coin popups add cash on collect, and the age and cloud questions are coroutines that
 * wait until their popup is gone. Fields such as pauseGUI and iapScreenGUI keep the open instance
 * so the Has and Refresh methods can check it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupLayer : GUILayer
{
	public static float ACTIVE_Z = 0.0f;
	public const float Z_STEP = 10.0f;
	public static List<GUIPopup> popups = new List<GUIPopup>();
	public static Camera mainCamera;

	public IAPScreenGUI p_iapScreenGUI;
	public PopupGUI p_popupGUI;

	private PopupGUI pauseGUI;
	private PopupGUI tutorialGUI;
	private PopupGUI cloudGUI;

	private IAPScreenGUI iapScreenGUI;

	protected override void Awake()
	{
		base.Awake();
		mainCamera = layerCamera;
	}

	// Each popup opens in front of the ones already open.
	protected override void OnOpen(GUIPopup popup)
	{
		popups.Add(popup);
		// Example: the first popup sits at z -10 and the second at -20. ACTIVE_Z is static and
		// this class only ever lowers it.
		ACTIVE_Z -= Z_STEP;
		popup.transform.localPosition = new Vector3(0, 0, ACTIVE_Z);
		SoundManager.Instance.playShowMetalPopupSound();
	}

	private PopupGUI ShowPopupGUI(string title, string text, string okButton, Action ok, Action no = null)
	{
		PopupGUI gui = Open(p_popupGUI);
		gui.Init(title, text, okButton, ok, no);
		return gui;
	}

	private static void AddCash(int cash)
	{
		CGame.Instance.player.Cash += cash;
	}

	public void ShowCoinRewardGUI(string title, int reward)
	{
		// The reward is captured by the delegate and added only when Collect is pressed.
		ShowPopupGUI(title, string.Format(Localization.Localize("COINREWARD_text"), Util.FormatCash(reward)), "collect", delegate { AddCash(reward); });
	}

	public void ShowWhatsNewGUI(List<string> lines)
	{
		// Each entry becomes its own line of the popup text.
		ShowPopupGUI(Localization.Localize("WHATSNEW_title").ToUpper(), string.Join("\n", lines.ToArray()), "ok", null);
	}

	/// <summary>
	/// The Has methods test the stored reference, which Unity's comparison treats as null once the
	/// popup has destroyed itself.
	/// </summary>
	public bool HasTutorialGUI()
	{
		return tutorialGUI != null;
	}

	public bool HasIAPScreenGUI()
	{
		return iapScreenGUI != null;
	}

	public bool HasPausePopup()
	{
		return pauseGUI != null;
	}

	// The game stands still under the pause popup; its OK resumes the run.
	public void ShowPauseGUI()
	{
		pauseGUI = ShowPopupGUI(Localization.Localize("PAUSE_title").ToUpper(), PauseText(), "resume", OnResume);
		// A timeScale of 0 stops scaled time, which is why ShowFadeGUI counts in real time.
		Time.timeScale = 0;
		CGame.menuLayer.SetHUDEnabled(false);
		SoundManager.Instance.PauseIngameMusic(true);
		SoundManager.Instance.MuteCarSkidding(true);
	}

	private string PauseText()
	{
		return string.Format(Localization.Localize("PAUSE_text"), CGame.Instance.player.Level);
	}

	private void OnResume()
	{
		// The game mode goes back to inprogress before time runs again.
		Gamelogic.GameMode().ChangeState(GameMode.eState.inprogress);
		Time.timeScale = 1;
		CGame.menuLayer.SetHUDEnabled(true);
		SoundManager.Instance.PauseIngameMusic(false);
		SoundManager.Instance.MuteCarSkidding(false);
	}

	public void ReInitPauseGUI()
	{
		if (pauseGUI != null) {
			// Rewrites only the level text of an open pause popup; the popup stays open.
			pauseGUI.lbl_text.SetText(PauseText());
		}
	}

	public void ShowDailyBonusGUI(DailyBonus dailyBonus)
	{
		// Example: for day 3 with 500 coins the text becomes "Day 3: " plus Util.FormatCash(500)
		// plus " coins".
		string text = string.Format(Localization.Localize("DAILYBONUS_text"), dailyBonus.ID, Util.FormatCash(dailyBonus.RewardCash));
		ShowPopupGUI(Localization.Localize("DAILYBONUS_title").ToUpper(), text, "collect", delegate { AddCash(dailyBonus.RewardCash); });
	}

	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return iapScreenGUI != null ? iapScreenGUI.GetComponentInChildren<UserCashInfoGUI>() : null;
	}

	public void ShowIAPScreenGUI()
	{
		// A second call while the shop is open does nothing.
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
		// Cleared at once, because Destroy takes effect only at the end of the frame.
		iapScreenGUI = null;
	}

	public void ShowInfoPopupGUI(string text)
	{
		ShowPopupGUI(Localization.Localize("INFO_title").ToUpper(), text, "ok", null);
	}

	public void ShowNotEnoughMoneyGUI()
	{
		ShowInfoPopupGUI(Localization.Localize("POPUP_not_enough_money"));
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
		// Only PopupGUI button labels are relabelled; titles and texts keep their words.
		foreach (GUIPopup popup in popups) {
			PopupGUI gui = popup as PopupGUI;
			if (gui != null) {
				gui.InitButtonTexts();
			}
		}
	}

	public void RefreshWeaponPopupOkButtons()
	{
	}

	// Either answer counts as checked.
	public IEnumerator ShowCheck18GUI()
	{
		PopupGUI gui = ShowPopupGUI(Localization.Localize("CHECK18_title").ToUpper(), Localization.Localize("CHECK18_text"), "yes", Answer18, Answer18);
		// gui counts as null once the popup destroys itself on either button, and that ends the
		// wait.
		while (gui != null) {
			yield return null;
		}
	}

	private static void Answer18()
	{
		CGame.Instance.player.Is18Checked = true;
	}

	// Only one cloud question is open at a time.
	public IEnumerator ShowCheckCloudGUI()
	{
		if (cloudGUI != null) {
			yield break;
		}
		// Yes turns cloud saving on and merges the cloud copy into the player; No only turns it
		// off.
		PopupGUI gui = cloudGUI = ShowPopupGUI(Localization.Localize("CLOUD_title").ToUpper(), Localization.Localize("CLOUD_text"), "yes", delegate {
			PlayerPrefs.SetInt("CloudEnabled", 1);
			CGame.Instance.player.MergeData(PluginManager.core.GetCloudData());
		}, delegate { PlayerPrefs.SetInt("CloudEnabled", 0); });
		while (gui != null) {
			yield return null;
		}
	}

	// The tutorial holds the game until its OK, which marks it seen.
	public void ShowTutorialGUI(Tutorial.eIngameID id, string title, string desc)
	{
		tutorialGUI = ShowPopupGUI(title, desc, "ok", delegate {
			Player player = CGame.Instance.player;
			// Any other id marks nothing, but time still starts again.
			switch (id) {
				case Tutorial.eIngameID.start: player.IngameTutorialStart = true; break;
				case Tutorial.eIngameID.steering: player.IngameTutorialSteering = true; break;
				case Tutorial.eIngameID.jumper: player.IngameTutorialJumper = true; break;
			}
			Time.timeScale = 1;
		});
		Time.timeScale = 0;
	}
}
