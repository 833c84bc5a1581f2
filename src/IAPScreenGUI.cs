/*
 * Builds and runs the coin-shop popup. Init fills two scroll lists with one item per package, adds
 * a cash display, lays out the title and cash display, and registers the back button and each
 * row's two buttons for controller navigation. The order inside Init matters: the navigation list
 * is built from the items InitPackages creates, and PositionThis moves the cash display that
 * InitUserCashInfoGUI creates. While the popup exists it also mutes audio during video playback
 * and restores the saved volume afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPScreenGUI : GUIPopup
{
	#region members

	/// <summary>
	/// Backdrop sprite that shows a blurred render of the scene, stretched over the whole screen in
	/// InitButtons.
	/// </summary>
	public PackedSprite ps_bgr;
	public UIButton btn_back;
	public UIButton btn_restore;
	public UIButton btn_freecash;
	public SpriteText lbl_title;
	public UIScrollList packs_scr_list;
	public UIScrollList packs_scr_list2;
	public PackedSprite ps_koszPrefab;
	public UserCashInfoGUI userCashInfoGUIPrefab;
	private UserCashInfoGUI userCashInfoGUI;

	/// <summary>
	/// Every row currently in either list, in the order it was added; InitOkButtons and
	/// ReInitByController rely on this order.
	/// </summary>
	private List<IAPScreenGUIItem> iapScreenGUIItems = new List<IAPScreenGUIItem>();

	public IAPScreenGUIItem p_IAPScreenGUIItem;

	/// <summary>
	/// Listener volume saved by MuteSound so ResumeSound can put it back.
	/// </summary>
	private float vol;

	#endregion

	#region Init

	public void Init()
	{

		InitLabels();

		InitButtons();

		InitPackages();

		InitUserCashInfoGUI();

		BlackGUIBehind();

		PositionThis();

		// The fade is started only when no pause popup is open and no game mode is active.
		if (!CGame.popupLayer.HasPausePopup() && Gamelogic.GameMode() == null)
		{
			CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(true));
		}

		// back- és viss1 vissza gomb beállítása
		InitOkButtons();
		InitBackButton(OnBack);

		// These handlers stay attached until OnDestroy removes them.
		PluginManager.OnVideoStart += MuteSound;
		PluginManager.OnVideoEnd += ResumeSound;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Detaching here keeps the video events from calling into a destroyed popup.
		PluginManager.OnVideoStart -= MuteSound;
		PluginManager.OnVideoEnd -= ResumeSound;
	}

	private void InitLabels()
	{
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

		btn_back.spriteText.SetText(Localization.Localize("BUTTON_later"));
		lbl_title.SetText(Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("IAPSCREEN_title").ToUpper());
	}

	private void InitButtons()
	{

		btn_freecash.AddInputDelegate(OnBtn_Freecash_Input);

		btn_back.AddInputDelegate(OnBtn_Back_Input);

		btn_freecash.gameObject.SetActive(false);

		// háttér thumbnail rajzolása
		ps_bgr.renderer.material.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);
		// Scale 1 and offset 0 show the whole blurred texture once, with no tiling or shift.
		ps_bgr.renderer.material.mainTextureScale = new Vector2(1, 1);
		ps_bgr.renderer.material.mainTextureOffset = new Vector2(0, 0);

		Vector3 fill = new Vector3();
		// Height in world units is twice the orthographic size, and width follows the screen
		// aspect. For example, a size of 384 on a 1024x768 screen gives 768 by 1024; the extra
		// unit on each side covers the screen edges.
		fill.y = CGame.Instance.GUICamera.orthographicSize * 2;
		fill.x = fill.y * ((float)Screen.width / Screen.height);
		fill.z = 1;
		ps_bgr.SetSize(fill.x + 1, fill.y + 1);
		ps_bgr.SetUVs(new Rect(0, 0, 1, 1));
	}

	private void InitOkButtons()
	{
		// The back button also takes part in controller navigation, so it needs its own press
		// hook.
		btn_back.OnPressInput = OnBack;

		// Index 0 is the back button, then a buy and a get-more button for each row, in list
		// order. ReInitByController assumes exactly this layout.
		List<UIButton> btns = new List<UIButton> { btn_back };

		foreach (IAPScreenGUIItem item in iapScreenGUIItems)
		{
			btns.Add(item.btn_buy);
			btns.Add(item.btn_get_more);
		}

		// Keeps the current selection when it is valid; a negative index falls back to the back
		// button.
		InitOkButtons(btns, (_selectedOkButton < 0) ? 0 : _selectedOkButton);
	}

	/// <summary>
	/// Can be called again to rebuild the lists: old item objects are destroyed before both lists
	/// are cleared. Free cash, the double-cash offer (only while the player lacks it), pack_0 and
	/// pack_1 go to the first list; pack_2 to pack_4 go to the second.
	/// </summary>
	public void InitPackages()
	{
		foreach (IAPScreenGUIItem item in iapScreenGUIItems)
		{
			Destroy(item.gameObject);
		}

		packs_scr_list.viewableArea = new Vector2(350, 500);
		packs_scr_list2.viewableArea = new Vector2(350, 500);
		iapScreenGUIItems.Clear();
		packs_scr_list.ClearList(true);
		packs_scr_list2.ClearList(true);

		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.free_cash));
		if (!CGame.Instance.player.Has_IAP_DoubleCoins)
		{
			AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_double_cash), true);
		}
		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_0));
		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_1));

		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_2), false);
		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_3), false);
		AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_4), false);
	}

	/// <summary>
	/// first picks the list: true means packs_scr_list, false means packs_scr_list2.
	/// </summary>
	private void AddPackageToScrollList(IAPPackage package, bool first = true)
	{
		IAPScreenGUIItem item = Instantiate(p_IAPScreenGUIItem) as IAPScreenGUIItem;

		item.Init(package);

		if (first)
			packs_scr_list.AddItem(item.GetComponent<UIListItemContainer>());
		else
			packs_scr_list2.AddItem(item.GetComponent<UIListItemContainer>());
		iapScreenGUIItems.Add(item);
	}

	private void InitUserCashInfoGUI()
	{
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = transform;
		// PositionThis overwrites this position later in Init.
		userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);

		userCashInfoGUI.Init();
		// The popup itself is the coin shop, so the cash display's own shop button is hidden.
		userCashInfoGUI.HideIAPButton();
	}

	public void RefreshUserCashInfoGUI()
	{
		if (userCashInfoGUI != null)
		{
			userCashInfoGUI.Refresh();
		}
	}

	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return userCashInfoGUI;
	}

	private void InitKosz()
	{
		PackedSprite packedSprite = Instantiate(ps_koszPrefab) as PackedSprite;
		packedSprite.transform.parent = transform;
		packedSprite.transform.localPosition = new Vector3(0, 0, -2);
		packedSprite.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}

	protected override void ReInitByController()
	{
		// Index 0 is the back button; each row after it has two buttons, and the rows fill the
		// first list before the second.
		if (_selectedOkButton >= 1)
		{
			// Example: if the first list holds four rows, index 5 gives row 2, the third row of
			// the first list. Index 9 gives row 4, which is the first row of the second list.
			int row = (_selectedOkButton - 1) / 2;
			if (row < packs_scr_list.Count)
				packs_scr_list.ScrollToItem(row, 0f);
			else
				packs_scr_list2.ScrollToItem(row - packs_scr_list.Count, 0f);
		}
	}

	#endregion

	#region Position

	private void PositionThis()
	{
		// Half the screen size, so positions are measured from the centre: the title is 15 units
		// in from the left edge and the cash display 180 units in from the right, both 50 units
		// below the top.
		float width = GfxSettings.Instance().GetScreenWidth() / 2f;
		float height = GfxSettings.Instance().GetScreenHeight() / 2f;

		lbl_title.transform.localPosition = new Vector3(-width + 15, height - 50, -5);
		userCashInfoGUI.transform.localPosition = new Vector3(width - 180, height - 50, -5);
	}

	#endregion

	#region Handle Events

	/// <summary>
	/// Must run before ResumeSound, because ResumeSound restores whatever value it saved.
	/// </summary>
	private void MuteSound()
	{
		vol = AudioListener.volume;
		AudioListener.volume = 0;
	}

	private void ResumeSound()
	{
		AudioListener.volume = vol;
	}

	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// The action fires only when the button allows release.
				if ((ptr.targetObj as UIButton).IsReleaseEnabled)
				{
					OnBack();
				}
				break;
		}
	}

	/// <summary>
	/// Closes the popup. Unless a pause popup is still open, it also re-enables the HUD and resets
	/// the time scale to 1; while a pause popup is open, the game stays paused under it.
	/// </summary>
	private void OnBack()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseIAPScreenGUI();
		if (!CGame.popupLayer.HasPausePopup())
		{
			CGame.menuLayer.SetHUDEnabled(true);
			Time.timeScale = 1;
		}
	}

	private void OnBtn_Restore_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if ((ptr.targetObj as UIButton).IsReleaseEnabled)
				{
					OnRestore();
				}
				break;
		}
	}

	private void OnRestore()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		PluginManager.iap.RestorePurchase();
	}

	private void OnBtn_Freecash_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if ((ptr.targetObj as UIButton).IsReleaseEnabled)
				{
					SoundManager.Instance.PlayMenuButtonSound();
					Debug.Log("OnBtn_Freecash_Input");
					// Opens the Kred purchase dialog from the platform API instead of going
					// through the IAP plugin.
					KongregateAPI.ShowKredPurchaseDialog();
				}
				break;
		}
	}
	#endregion
}
