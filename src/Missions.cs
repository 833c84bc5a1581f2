using UnityEngine;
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

	public static void LoadMissions(int level)
	{
	}

	public static void ClearSaveData()
	{
	}

	public static void UpdateGoals()
	{
	}

	public static void OnEvent(eMissionType type, int value)
	{
	}
}
