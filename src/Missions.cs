/*
 * Tracks the three missions of the current level. LoadMissions either restores the saved list for
 * that level or builds three new missions from consecutive table rows and saves them. OnEvent then
 * adds progress to each matching mission in the player's MissionData, keyed by level and mission
 * index, announces completions and saves the player. LoadMissions must run before OnEvent, since
 * it sets current and currentLevel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Missions
{
	public enum eMissionType
	{
		GlanceOffZombies,
		KillZombie_AnyType,
		KillZombieWithGun_AnyType,
		KillZombieWithGun_Specific,
		HitZombie,
		HitZombiesAfterDie,
	}

	public class Mission
	{
		public eMissionType type;
		public int goal;
		/// <summary>
		/// When param is not zero, only events with exactly that value count, and each one adds
		/// one.
		/// </summary>
		public int param;
	}

	const string SAVE_KEY = "MissionList";

	// Game data: the level's missions, goals growing with the level. The specific-gun mission asks for the machine gun.
	static readonly int[,] table = {
		{(int)eMissionType.KillZombie_AnyType, 10, 0},
		{(int)eMissionType.HitZombie, 5, 0},
		{(int)eMissionType.KillZombieWithGun_AnyType, 5, 0},
		{(int)eMissionType.KillZombieWithGun_Specific, 3, (int)Weapon.eWeaponID.MachineGun},
		{(int)eMissionType.GlanceOffZombies, 1, 0},
		{(int)eMissionType.HitZombiesAfterDie, 1, 0},
	};

	public static List<Mission> current = new List<Mission>();
	static int currentLevel;

	// The stored list ("level|type,goal,param;...") is used while it is for this level; otherwise it is worked out again.
	public static void LoadMissions(int level)
	{
		currentLevel = level;
		current.Clear();
		string[] saved = PlayerPrefs.GetString(SAVE_KEY, "").Split('|');
		// A save for another level, a malformed save or no save at all (Split then gives one part)
		// falls through to building new missions.
		if(saved.Length == 2 && saved[0] == level.ToString())
		{
			foreach(string m in saved[1].Split(';'))
			{
				string[] v = m.Split(',');
				// Each saved entry must have three integer fields; int.Parse throws on anything
				// else.
				current.Add(new Mission { type = (eMissionType)int.Parse(v[0]), goal = int.Parse(v[1]), param = int.Parse(v[2]) });
			}
			return;
		}
		List<string> parts = new List<string>();
		for(int i = 0; i < 3; i++)
		{
			// level must be 1 or more to give a row. Example: level 5 over six rows uses rows 4, 5
			// and 0, with goals 1*5, 1*5 and 10*5.
			int row = (level - 1 + i) % table.GetLength(0);
			Mission m = new Mission { type = (eMissionType)table[row, 0], goal = table[row, 1] * level, param = table[row, 2] };
			current.Add(m);
			parts.Add((int)m.type + "," + m.goal + "," + m.param);
		}
		PlayerPrefs.SetString(SAVE_KEY, level + "|" + string.Join(";", parts.ToArray()));
	}

	public static void ClearSaveData()
	{
		PlayerPrefs.DeleteKey(SAVE_KEY);
	}

	/// <summary>
	/// Runs LoadMissions again for the same level, so a list already saved for this level is
	/// reloaded unchanged.
	/// </summary>
	public static void UpdateGoals()
	{
		LoadMissions(currentLevel);
	}

	static string Key(int index)
	{
		// Example: level 3, mission 1 uses the key "3_1", so the progress of each level stays
		// apart.
		return currentLevel + "_" + index;
	}

	public static int GetProgress(int index)
	{
		object v = CGame.Instance.player.MissionData[Key(index)];
		// A null entry counts as no progress.
		return v != null ? Convert.ToInt32(v) : 0;
	}

	public static void OnEvent(eMissionType type, int value)
	{
		Player player = CGame.Instance.player;
		for(int i = 0; i < current.Count; i++)
		{
			Mission m = current[i];
			int progress = GetProgress(i);
			// Skips missions of other types, finished missions and, for missions with a param,
			// events whose value is not that param.
			if(m.type != type || progress >= m.goal || (m.param != 0 && m.param != value))
				continue;
			// Example: a HitZombie event with value 2 adds 2, while a machine-gun mission adds 1
			// for each matching event.
			progress += m.param != 0 ? 1 : value;
			player.MissionData[Key(i)] = progress;
			if(progress >= m.goal)
			{
				string text = string.Format(Localization.Localize("MISSION_completed"), string.Format(Localization.Localize("MISSION_" + m.type), m.goal));
				Debug.Log(text);
				UnityEngine.Object.FindObjectOfType<IngameMessageSystem>().Add(new IngameMessage(text, new Color32(255, 216, 0, 255)));
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed, false);
			}
		}
		// The player is saved after every event, even when no mission changed.
		player.SaveData();
	}
}
