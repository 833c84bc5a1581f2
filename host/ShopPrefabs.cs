// The shop's prefabs: the shop popup with its cash panel and its row prefab.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterShopPrefabs()
	{
		IAPScreenGUIItem item = Prefabs.Make<IAPScreenGUIItem>("IAPScreenGUIItem");
		item.gameObject.AddComponent<UIListItemContainer>();
		IAPScreenGUI shop = Prefabs.Make<IAPScreenGUI>("IAPScreenGUI");
		shop.btn_back.name = "btn_shop_back";
		shop.p_IAPScreenGUIItem = item;
		shop.userCashInfoGUIPrefab = Prefabs.Make<UserCashInfoGUI>("UserCashInfoGUI");
		popupLayerPrefab.p_iapScreenGUI = shop;
	}
}
