/*
 * Creates the social, store, core and analytics adapters into static fields on wake, then polls
 * network reachability every frame. It raises OnConnectionOpened when reachability changes from
 * none to any connection.
 */
using UnityEngine;
using System;

/// <summary>
/// Kept across scenes: creates the platform adapters and reports when the connection opens.
/// </summary>
public class PluginManager : MonoBehaviour
{
	public static PluginManager Instance;

	public static ISocialAdapter social;
	public static IIAPAdapter iap;
	public static ICoreAdapter core;
	public static IAnalyticsAdapter analytics;

	public static event Action OnConnectionOpened;
	public static event Action OnVideoStart;
	public static event Action OnVideoEnd;

	private NetworkReachability reachability;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		social = new SocialAdapterKongregate();
		iap = new IAPAdapterKong();
		core = new CoreAdapter();
		analytics = new AnalyticsAdapter();
		// Seeding with the current state means a build that starts online raises no event.
		reachability = Application.internetReachability;
		// iap.Init runs last, after every static adapter is set.
		iap.Init();
	}

	void Update()
	{
		NetworkReachability now = Application.internetReachability;
		// Example: NotReachable followed by ReachableViaLocalAreaNetwork fires once; later frames
		// compare online with online and do not fire.
		if (reachability == NetworkReachability.NotReachable && now != NetworkReachability.NotReachable && OnConnectionOpened != null) {
			OnConnectionOpened();
		}
		reachability = now;
	}
}
