using System;
using UnityEngine;

public abstract class ICoreAdapter
{
	public Action<string> OnCloudDataArrived;

	public abstract bool IsCracked();
	public abstract void SaveCloudData(string data);
	public abstract string GetCloudData();
}

/// <summary>
/// Keeps the cloud copy of the save under one PlayerPrefs key per portal user, as Player keys
/// PlayerData, so a copy and its purchases stay with the user who made them.
/// </summary>
public class CoreAdapter : ICoreAdapter
{
	private const string CLOUD_KEY = "CloudSaveData";

	// Nothing on this platform can be detected as cracked.
	public override bool IsCracked()
	{
		return false;
	}

	private static string Key()
	{
		return CLOUD_KEY + (KongregateAPI.isConnected && !KongregateAPI.isGuest ? KongregateAPI.UserId : string.Empty);
	}

	public override void SaveCloudData(string data)
	{
		PlayerPrefs.SetString(Key(), data);
	}

	public override string GetCloudData()
	{
		return PlayerPrefs.GetString(Key(), string.Empty);
	}
}
