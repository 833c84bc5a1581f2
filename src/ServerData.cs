/*
 * Holds game-wide tuning values as static fields: feature switches, share-reward amounts, the
 * Facebook-like reward and the replenish price list. Start first applies the copy cached in
 * PlayerPrefs, then downloads a fresh JSON copy. A successful download is encrypted and cached for
 * the next launch before it is applied. Both paths go through LoadFromString, which overwrites
 * only the fields whose keys are present. It then raises OnMissionDataLoaded, so subscribers can
 * run twice in one session: once for the cached copy and once for the server copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ServerData : MonoBehaviour 
{
	/// <summary>
	/// Nothing in this class reads or writes this field.
	/// </summary>
	public static List<float> MissionParams = null;
	
	public static bool RewardEnabled = false;
	
    public static int ShareReward_HighScore = 100;
    public static int ShareReward_OldCarBought = 500;
    public static int ShareReward_JeepBought = 500;
    public static int ShareReward_BuggyBought = 500;
    public static int ShareReward_HotrodBought = 500;
    public static int ShareReward_HummerBought = 500;
    public static int ShareReward_SlicerBought = 500;
    public static int ShareReward_InterceptorBought = 500;
    public static int ShareReward_NightscreamBought = 500;
    public static int ShareReward_CityBought = 500;
    public static int ShareReward_WastelandBought = 500;
    public static int ShareReward_TundraBought = 500;
    public static int ShareReward_levelUp = 200;
    public static int ShareReward_bestCombo = 100;
    public static int ShareReward_bestKill = 100;
    public static int ShareReward_bestDistance = 100;

	public static bool VideoAdEnabled = false;
	
	public static int Reward_FacebookLike = 500;
	
	/// <summary>
	/// Default list of 15 entries, used until a loaded JSON supplies a "replenishValues" array.
	/// </summary>
	public static List<int> ReplenishValues = new List<int>()
	{
		100,
		250,
		400,
		750,
		1500,
		2500,
		3500,
		5000,
		6500,
		8000,
		9500,
		11000,
		12000,
		12000,
		12000,
	};
	
	/// <summary>
	/// Raised at the end of every LoadFromString call that decodes to a non-null table.
	/// </summary>
	public static Action OnMissionDataLoaded;

	private static string url = "https://config.example/data/routez_11.txt";
	
	void Start()
	{
		// Subscribing before either load keeps Missions.UpdateGoals from missing the first event
		// raised by the cached data.
		OnMissionDataLoaded += Missions.UpdateGoals;
	    LoadLocalData();
		StartCoroutine(LoadServerData());
	}
	
	void LoadLocalData()
	{
		// An absent key returns string.Empty, which skips the cache.
		string encrypted = PlayerPrefs.GetString("MissionSaveData", string.Empty);
		
		if(encrypted == string.Empty)
		{
			return;
		}
		
		// Parse and create goal info
		string data = RC4.Decrypt("cH1pM1ssDTa", encrypted);
		// Falls back to the compiled defaults when decryption produces nothing.
		if(data == string.Empty)
		{
			return;
		}
		
		LoadFromString(data);
	}
	
	/// <summary>
	/// Runs as a coroutine, so the cached values stay in effect until the request finishes. On a
	/// network error it stops, and both the cache and the current values stay as they were.
	/// </summary>
	private IEnumerator LoadServerData()
	{
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null && www.error != string.Empty)
		{
			yield break;
		}
		
		// Only the platform's own newline sequence is removed; other line endings pass through to
		// the JSON decoder.
		string result = www.text.Replace(Environment.NewLine, string.Empty);
		Debug.Log("result:" + result);
		// The cache is written before parsing, so text that fails to parse is still stored and
		// read again on the next launch.
		PlayerPrefs.SetString("MissionSaveData", RC4.Encrypt("cH1pM1ssDTa", result));
		LoadFromString(result);
	}
	
	void LoadFromString(string data)
	{
        // The cast assumes the JSON root is an object; when decoding yields null the method
        // returns, keeps every field and raises no event.
        Hashtable json = (Hashtable)MiniJSON.JsonDecode(data);

        if (json == null)
            return;

        Debug.Log(json == null ? "null" : "nem null");

        // Flags count as on only when the value parses to exactly 1; a missing key turns the flag
        // off instead of keeping its earlier value.
        RewardEnabled = json["reward"] != null ? int.Parse(json["reward"].ToString()) == 1 : false;

		VideoAdEnabled = json["videoad"] != null ? int.Parse(json["videoad"].ToString()) == 1 : false;
		
        // A missing key restores the compiled default, not the last loaded value. A value that
        // int.Parse rejects throws, so fields after it keep their old values and the event is not
        // raised.
        ShareReward_HighScore = json["sh_hs"] != null ? int.Parse(json["sh_hs"].ToString()) : 100;
        
		ShareReward_OldCarBought = json["sh_car_1"] != null ? int.Parse(json["sh_car_1"].ToString()) : 500;
        ShareReward_JeepBought = json["sh_car_2"] != null ? int.Parse(json["sh_car_2"].ToString()) : 500;
        ShareReward_BuggyBought = json["sh_car_3"] != null ? int.Parse(json["sh_car_3"].ToString()) : 500;
        ShareReward_HotrodBought = json["sh_car_4"] != null ? int.Parse(json["sh_car_4"].ToString()) : 500;
        ShareReward_HummerBought = json["sh_car_5"] != null ? int.Parse(json["sh_car_5"].ToString()) : 500;
        ShareReward_SlicerBought = json["sh_car_6"] != null ? int.Parse(json["sh_car_6"].ToString()) : 500;
        ShareReward_InterceptorBought = json["sh_car_7"] != null ? int.Parse(json["sh_car_7"].ToString()) : 500;
        ShareReward_NightscreamBought = json["sh_car_8"] != null ? int.Parse(json["sh_car_8"].ToString()) : 500;
        // Map keys are not in field order: sh_map_1 feeds Wasteland and sh_map_2 feeds City.
        ShareReward_WastelandBought = json["sh_map_1"] != null ? int.Parse(json["sh_map_1"].ToString()) : 500;
        ShareReward_CityBought = json["sh_map_2"] != null ? int.Parse(json["sh_map_2"].ToString()) : 500;
        ShareReward_TundraBought = json["sh_map_3"] != null ? int.Parse(json["sh_map_3"].ToString()) : 500;
        ShareReward_levelUp = json["sh_levelup"] != null ? int.Parse(json["sh_levelup"].ToString()) : 200;
        ShareReward_bestCombo = json["sh_bestcombo"] != null ? int.Parse(json["sh_bestcombo"].ToString()) : 100;
        ShareReward_bestKill = json["sh_bestkill"] != null ? int.Parse(json["sh_bestkill"].ToString()) : 100;
        ShareReward_bestDistance = json["sh_bestdistance"] != null ? int.Parse(json["sh_bestdistance"].ToString()) : 100;

		Reward_FacebookLike = json["fb_like"] != null ? int.Parse(json["fb_like"].ToString()) : 500;
		
		// When the key is present, the list is replaced as a whole, so an empty JSON array leaves
		// ReplenishValues empty. When the key is absent, the earlier list stays.
		ArrayList repVals = (ArrayList)json["replenishValues"];
		if(repVals != null)
		{
			ReplenishValues = new List<int>();
			foreach(object o in repVals)
			{
				ReplenishValues.Add(int.Parse(o.ToString()));
			}
		}

        if (ServerData.OnMissionDataLoaded != null)
		{
			ServerData.OnMissionDataLoaded();
		}
	}
}
