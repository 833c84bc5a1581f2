// The shop's prefabs: the shop popup with its cash panel and its row prefab.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterShopPrefabs()
	{
		IAPScreenGUIItem item = Prefabs.Make<IAPScreenGUIItem>("IAPScreenGUIItem");
		item.gameObject.AddComponent<UIListItemContainer>();
		// The price and the title sit on the buy button, the bonus text on its badge.
		item.lbl_realvalue_onbtn.transform.parent = item.btn_buy.transform;
		item.lbl_buy_title.transform.parent = item.btn_buy.transform;
		item.btn_buy.spriteText = item.lbl_realvalue_onbtn;
		item.lbl_free_text.transform.parent = item.go_free.transform;
		IAPScreenGUI shop = Prefabs.Make<IAPScreenGUI>("IAPScreenGUI");
		shop.ps_bgr.gameObject.AddComponent<MeshRenderer>();
		shop.btn_back.name = "btn_shop_back";
		// Nothing wires the restore button on the portal: the prefab keeps it hidden.
		shop.btn_restore.gameObject.SetActive(false);
		shop.p_IAPScreenGUIItem = item;
		shop.userCashInfoGUIPrefab = Prefabs.Make<UserCashInfoGUI>("UserCashInfoGUI");
		popupLayerPrefab.p_iapScreenGUI = shop;
	}
}
