/*
 * Maps text keys to the English UI strings. A static table holds the built-in texts, and Awaken
 * copies it into the working dictionary. Localize reads the working dictionary first, then the
 * English table, and finally falls back to the key itself, so a missing text shows on screen as
 * its key instead of failing. Several texts carry {0} or {1} placeholders that callers fill in
 * with string.Format.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
	/// <summary>
	/// Starts empty, so until Awaken runs every lookup falls through to the english table.
	/// </summary>
	private static Dictionary<string, string> strings = new Dictionary<string, string>();

	// English is the only language of this build.
	private static readonly Dictionary<string, string> english = new Dictionary<string, string>() {
		{"BUTTON_buy_now", "Buy now"},
		{"BUTTON_free", "Free"},
		{"BUTTON_later", "Later"},
		{"BUTTON_ok", "OK"},
		{"BUTTON_yes", "Yes"},
		{"BUTTON_no", "No"},
		{"BUTTON_play", "Play"},
		{"BUTTON_drive", "Drive"},
		{"BUTTON_shop", "Shop"},
		{"BUTTON_start", "Start"},
		{"BUTTON_collect", "Collect"},
		{"BUTTON_resume", "Resume"},
		{"COINREWARD_title", "Coin reward"},
		{"GENERAL_no_connection", "No connection"},
		{"IAPSCREEN_double_coins", "Double coins"},
		{"IAPSCREEN_free_coins", "Free coins"},
		{"IAPSCREEN_go_premium_title", "Go premium"},
		{"IAPSCREEN_title", "Shop"},
		{"IAPSCREEN_unlock_all_title", "Unlock all"},
		{"POPUP_already_purchased", "Already purchased"},
		{"POPUP_purchase_successful", "Purchase successful"},
		{"TUTORIAL_1_title", "Drive!"},
		{"TUTORIAL_1_desc", "Run over the zombies and get as far as your fuel takes you."},
		{"TUTORIAL_4_title", "Jumper"},
		{"TUTORIAL_4_desc", "Jumpers leap onto your car. Steer hard to shake them off."},
		{"TUTORIAL_5_title", "Steering"},
		{"TUTORIAL_5_desc", "Use the left and right arrow keys to steer."},
		{"CREDITS_ceo", "CEO"},
		{"CREDITS_developed_by", "Developed by"},
		{"CREDITS_get_more", "Get more games"},
		{"CREDITS_marketing_manager", "Marketing manager"},
		{"CREDITS_producer", "Producer"},
		{"CREDITS_published_by", "Published by"},
		{"CREDITS_version", "Version {0}"},
		{"MAINMENU_title", "Main menu"},
		{"GARAGE_title", "Garage"},
		{"GARAGE_energy", "Energy {0}/{1}"},
		{"COINREWARD_text", "You got {0} coins!"},
		{"DAILYBONUS_title", "Daily bonus"},
		{"DAILYBONUS_text", "Day {0}: {1} coins"},
		{"WHATSNEW_title", "What's new"},
		{"WHATSNEW_1", "New cars in the garage"},
		{"WHATSNEW_2", "Daily bonus for every day you come back"},
		{"PAUSE_title", "Paused"},
		{"PAUSE_text", "Level {0}"},
		{"INFO_title", "Info"},
		{"POPUP_not_enough_money", "Not enough money"},
		{"CHECK18_title", "Age check"},
		{"CHECK18_text", "Are you 18 or older?"},
		{"CLOUD_title", "Cloud save"},
		{"CLOUD_text", "Keep your progress in the cloud?"},
		{"HUD_kills", "Kills {0}"},
		{"HUD_distance", "{0} m"},
		{"HUD_fuel", "Fuel {0}"},
		{"MISSION_completed", "Mission completed: {0}"},
		{"MISSION_GlanceOffZombies", "Shake off {0} jumpers"},
		{"MISSION_KillZombie_AnyType", "Kill {0} zombies"},
		{"MISSION_KillZombieWithGun_AnyType", "Shoot {0} zombies"},
		{"MISSION_KillZombieWithGun_Specific", "Shoot {0} zombies with the machine gun"},
		{"MISSION_HitZombie", "Run over {0} zombies"},
		{"MISSION_HitZombiesAfterDie", "Hit {0} zombies after your car died"},
	};

	/// <summary>
	/// Awaken is a plain public method, not Unity's Awake, so it runs only when something calls it.
	/// It replaces the working table with a fresh copy, so changes to strings never reach english.
	/// </summary>
	public void Awaken()
	{
		strings = new Dictionary<string, string>(english);
	}

	public static string Localize(string key)
	{
		string text;
		// The || stops at the first table that has the key. Example: "BUTTON_ok" gives "OK", while
		// "BUTTON_cancel" is in neither table and returns "BUTTON_cancel".
		if (strings.TryGetValue(key, out text) || english.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}
}
