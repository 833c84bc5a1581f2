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
/// Keeps the cloud copy of the save under one PlayerPrefs key.
/// </summary>
public class CoreAdapter : ICoreAdapter
{
	private const string CLOUD_KEY = "CloudSaveData";

	// Nothing on this platform can be detected as cracked.
	public override bool IsCracked()
	{
		return false;
	}

	public override void SaveCloudData(string data)
	{
		PlayerPrefs.SetString(CLOUD_KEY, data);
	}

	public override string GetCloudData()
	{
		return PlayerPrefs.GetString(CLOUD_KEY, string.Empty);
	}
}
