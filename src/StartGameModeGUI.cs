using UnityEngine;

public class StartGameModeGUI : GUIPopup
{
	public static int timesShownSinceSceneLoad = 0;
}
