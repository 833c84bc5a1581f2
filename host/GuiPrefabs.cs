// The GUI screens and popups of the garage and the maps, as the layers' prefab fields point at them.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGuiPrefabs()
	{
		GarageGUI garage = Prefabs.Make<GarageGUI>("GarageGUI");
		garage.userCashInfoGUI = Prefabs.Make<UserCashInfoGUI>("UserCashInfoGUI");
		garage.userCashInfoGUI.transform.parent = garage.transform;
		menuLayerPrefab.p_garageGUI = garage;
		popupLayerPrefab.p_popupGUI = Prefabs.Make<PopupGUI>("PopupGUI");
		popupLayerPrefab.p_popupGUI.blackBehind.SetActive(false);
	}
}
