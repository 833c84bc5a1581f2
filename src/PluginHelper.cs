using UnityEngine;
using System.Collections;

public class PluginHelper
{
	public static eFacebookShareType LastFacebookCoinType;

	// A finished share left "LLtgfbr" set: its reward, by the stored share type, is offered once.
	public static IEnumerator OnFacebookShareSuccessEnumerator(object result)
	{
		yield return null;
		PlayerPrefs.SetInt("LLtgfbr", 0);
		int reward = Player.GetFacebookShareReward(LastFacebookCoinType);
		if (reward > 0) {
			CGame.popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), reward);
		}
	}
}
