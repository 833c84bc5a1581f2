// Stand-in for the web portal's client API (sign-in, stats, billing); not the real SDK.
// The user comes from the environment variable KONG_USER ("name:id"); without it the player is a guest.
// Billing answers unpaid, unless a test makes the next purchase paid.
using System;
using System.Collections.Generic;

public static class KongregateAPI
{
	public const string GuestName = "Guest";
	public const string GuestId = "0";

	public static event Action OnLoginFinished;
	public static event Action<int> OnPurchaseFinished;

	public static bool isConnected { get; private set; }
	public static bool isGuest { get; private set; } = true;
	public static string UserId { get; private set; } = GuestId;
	public static string UserName { get; private set; } = GuestName;

	// Highest value each stat name got.
	public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();

	// Only tests set this: the next PurchaseItem is paid. Nothing in the program sets it.
	public static bool NextPurchasePaid;

	static string configuredName, configuredId;

	public static void LoadApi()
	{
		ReadConfiguredUser();
		isConnected = true;
		if (configuredName != null)
			SignIn();
		else
			SetGuest();
		UnityEngine.Debug.Log("Kongregate API connected as " + UserName + (isGuest ? " (guest)" : " (" + UserId + ")"));
		if (OnLoginFinished != null)
			OnLoginFinished();
	}

	public static void ShowSignIn()
	{
		ReadConfiguredUser();
		if (configuredName == null)
		{
			UnityEngine.Debug.Log("portal sign-in: no user configured");
			return;
		}
		SignIn();
		UnityEngine.Debug.Log("portal sign-in: " + UserName + " (" + UserId + ")");
		if (OnLoginFinished != null)
			OnLoginFinished();
	}

	public static void SubmitStat(string statName, int value)
	{
		if (statName == null)
			statName = string.Empty;
		int old;
		if (!Stats.TryGetValue(statName, out old) || value > old)
			Stats[statName] = value;
		UnityEngine.Debug.Log("Kongregate stat " + statName + " = " + value);
	}

	public static void ShowKredPurchaseDialog()
	{
		UnityEngine.Debug.Log("Kongregate: the portal's Kred purchase dialog would open here");
	}

	public static void PurchaseItem(string kongItemId, int item)
	{
		int result = -1;
		if (NextPurchasePaid)
		{
			NextPurchasePaid = false;
			result = item;
		}
		UnityEngine.Debug.Log("Kongregate purchase " + kongItemId + " (" + item + "): " + (result == -1 ? "not paid" : "paid"));
		if (OnPurchaseFinished != null)
			OnPurchaseFinished(result);
	}

	public static void Reset()
	{
		isConnected = false;
		SetGuest();
		Stats.Clear();
		NextPurchasePaid = false;
		OnLoginFinished = null;
		OnPurchaseFinished = null;
		configuredName = configuredId = null;
	}

	static void ReadConfiguredUser()
	{
		configuredName = configuredId = null;
		string v = Environment.GetEnvironmentVariable("KONG_USER");
		if (string.IsNullOrEmpty(v))
			return;
		int colon = v.LastIndexOf(':');
		string name = colon >= 0 ? v.Substring(0, colon).Trim() : v.Trim();
		string id = colon >= 0 ? v.Substring(colon + 1).Trim() : string.Empty;
		if (name.Length == 0 || id.Length == 0)
		{
			UnityEngine.Debug.Log("KONG_USER is not name:id, ignored: " + v);
			return;
		}
		configuredName = name;
		configuredId = id;
	}

	static void SignIn()
	{
		isGuest = false;
		UserName = configuredName;
		UserId = configuredId;
	}

	static void SetGuest()
	{
		isGuest = true;
		UserName = GuestName;
		UserId = GuestId;
	}
}
