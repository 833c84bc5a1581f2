/*
 * Renders one package row in the coin shop and starts its purchase. Init stores the package and
 * then sets up, in order, the texts, the visibility of each button, the button handlers and the
 * bonus badge. A press on either button goes to OnBuyPack. There, free cash opens the Kred
 * purchase dialog. One-time products are checked against the player's ownership flags before a
 * purchase is requested, and coin packs are requested directly.
 */
using UnityEngine;

public class IAPScreenGUIItem : MonoBehaviour
{
	#region members

	/// <summary>
	/// For paid packages: visible only when online and the package has a price.
	/// </summary>
	public UIButton btn_buy;
	/// <summary>
	/// For the free-cash row: visible only when online.
	/// </summary>
	public UIButton btn_get_more;

	public SpriteText lbl_desc;
	public SpriteText lbl_cash;
	public SpriteText lbl_realvalue;
	public SpriteText lbl_realvalue_onbtn;

	public SpriteText lbl_buy_title;

	public GameObject go_pack_icon_double_cash;
	public GameObject go_pack_icon_pack_0;
	public GameObject go_pack_icon_pack_1;
	public GameObject go_pack_icon_pack_2;
	public GameObject go_pack_icon_pack_3;
	public GameObject go_pack_icon_pack_4;
	public GameObject go_pack_icon_premium;
	public GameObject go_pack_icon_free_cash;

	public GameObject go_free;
	public SpriteText lbl_free_text;

	public GameObject go_cashicon;

	public GameObject go_bestdeal;

	/// <summary>
	/// Set once by Init; every other method reads it, so Init must run first.
	/// </summary>
	private IAPPackage _package;

	#endregion

	#region Init

	public void Init(IAPPackage package)
	{
		_package = package;

		InitLabels();
		InitButtons();
		InitIcons();
	}

	private void InitLabels()
	{
		// Limits the height of the buy-title label to 70.
		lbl_buy_title.maxHeight = 70;

		btn_get_more.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_buy_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_cash.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_desc.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_free_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_realvalue.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_realvalue_onbtn.borderColor = Smile.FONT_BORDER_COLOR;

		btn_get_more.spriteText.SetText(Localization.Localize("BUTTON_free"));
		lbl_buy_title.SetText(Localization.Localize("BUTTON_buy_now"));

		string c = string.Empty;

		switch (_package.ID)
		{
			case eIAP.pack_double_cash:
				c = Localization.Localize("IAPSCREEN_double_coins");
				break;
			case eIAP.free_cash:
				c = Localization.Localize("IAPSCREEN_free_coins");
				break;
			case eIAP.go_premium:
				c = Localization.Localize("IAPSCREEN_go_premium_title");
				break;
			case eIAP.unlock_all:
				c = Localization.Localize("IAPSCREEN_unlock_all_title");
				break;
			default:
				// Coin packs show their reward, for example "+" followed by the formatted
				// CashReward and " Coins".
				c = "+" + Util.FormatCash(_package.CashReward) + " Coins";
				break;
		}

		lbl_cash.SetText(c);

		// Null when the package has no price, for example "10" becomes "10 Kreds". A null value
		// hides the buy button below.
		string Value = (_package.RealValue != null) ? _package.RealValue + " Kreds" : null;

		bool online = Application.internetReachability != NetworkReachability.NotReachable;

		if (_package.ID == eIAP.free_cash)
		{
			btn_buy.gameObject.SetActive(false);
			// Offline, the free-cash row shows the no-connection label instead of its button.
			btn_get_more.gameObject.SetActive(online);
			lbl_realvalue.gameObject.SetActive(!online);
			lbl_realvalue.SetText(Localization.Localize("GENERAL_no_connection"));
		}
		else
		{
			// The buy button and the text label are shown as opposites. Online with a price, only
			// the button shows; offline, or with no price, the label shows instead. In both of
			// those cases the label reads "no connection".
			btn_buy.gameObject.SetActive(online && Value != null);
			btn_get_more.gameObject.SetActive(false);
			lbl_realvalue.gameObject.SetActive(!online || Value == null);
			if (Value != null)
			{
				lbl_realvalue_onbtn.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + Value);
			}
			lbl_realvalue.SetText(Localization.Localize("GENERAL_no_connection"));
		}
		lbl_desc.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + _package.Description);
	}

	private void InitButtons()
	{

		btn_buy.AddInputDelegate(OnBtn_BuyPack_Input);
		btn_get_more.AddInputDelegate(OnBtn_BuyPack_Input);
		// The same purchase action is also set as each button's press hook.
		btn_buy.OnPressInput = OnBuyPack;
		btn_get_more.OnPressInput = OnBuyPack;
	}

	private void InitIcons()
	{
		// Hidden by default; only pack_1 to pack_4 show a bonus-percentage badge, from +5% to
		// +85%.
		go_free.SetActive(false);
		switch (_package.ID)
		{
			case eIAP.pack_double_cash:
				break;
			case eIAP.pack_0:
				break;
			case eIAP.pack_1:
				SpriteTextExtensions.SetText(lbl_free_text, "+5%");
				go_free.SetActive(true);
				break;
			case eIAP.pack_2:
				SpriteTextExtensions.SetText(lbl_free_text, "+15%");
				go_free.SetActive(true);
				break;
			case eIAP.pack_3:
				SpriteTextExtensions.SetText(lbl_free_text, "+35%");
				go_free.SetActive(true);
				break;
			case eIAP.pack_4:
				SpriteTextExtensions.SetText(lbl_free_text, "+85%");
				go_free.SetActive(true);
				break;
			case eIAP.go_premium:
				break;
			case eIAP.free_cash:
				break;
		}
	}

	#endregion

	#region Handle Events

	private void OnBtn_BuyPack_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			// Only RELEASE triggers the purchase; unlike the screen's handlers, it does not check
			// IsReleaseEnabled.
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				OnBuyPack();
				break;
		}
	}

	private void OnBuyPack()
	{
		SoundManager.Instance.PlayMenuButtonSound();

		if (_package.ID == eIAP.free_cash)
		{
			KongregateAPI.ShowKredPurchaseDialog();
		}
		else
		if (_package.ID == eIAP.pack_double_cash)
		{
			// One-time products check the matching ownership flag first and show an "already
			// purchased" popup instead of requesting the purchase again.
			if (!CGame.Instance.player.Has_IAP_DoubleCoins)
			{
				PluginManager.iap.PurchaseProduct(eIAP.pack_double_cash);
			}
			else
			{
				CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
			}
		}
		else
		if (_package.ID == eIAP.go_premium)
		{
			if (!CGame.Instance.player.Has_IAP_GoPremium)
			{
				PluginManager.iap.PurchaseProduct(eIAP.go_premium);
			}
			else
			{
				CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
			}
		}
		else
		if (_package.ID == eIAP.unlock_all)
		{
			if (!CGame.Instance.player.Has_IAP_UnlockedAllItem)
			{
				PluginManager.iap.PurchaseProduct(eIAP.unlock_all);
			}
			else
			{
				CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
			}
		}
		else
		{
			// Any other ID, such as the coin packs, is requested with no ownership check.
			PluginManager.iap.PurchaseProduct(_package.ID);
		}
	}

	#endregion
}
