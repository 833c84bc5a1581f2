/*
 * Tests for the Kongregate social adapter over the harness's KongregateAPI double. A "name:id"
 * user string signs in, and the tests check the id and name, stat submission, guest play on the
 * shared profile, and an offline start that connects later. LoadedStats counts the "Loaded = 1"
 * stat lines in Engine.Log, and each sign-in is expected to add one.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PortalTests
{
	static Player P { get { return CGame.Instance.player; } }

	static SocialAdapterKongregate Social { get { return (SocialAdapterKongregate)PluginManager.social; } }

	static int LoadedStats() { return Engine.Log.FindAll(l => l == "Kongregate stat Loaded = 1").Count; }

	[Fact]
	public void SignedInUserBecomesMeAndSubmitsStats()
	{
		Game.ToGarage(kongUser: "bob:42");
		Assert.True(Social.IsLoggedIn());
		Assert.Equal("42", Social.GetID());
		Assert.Equal("bob", Social.GetMe().name);
		Assert.Equal(1, LoadedStats());

		Social.SubmitScore(eLeaderboard.City_Score, 1500);
		Assert.Equal(1500, KongregateAPI.Stats["City_Score"]);
		// A leaderboard value with no known stat name is submitted under the empty-string key.
		Social.SubmitScore((eLeaderboard)40, 3);
		Assert.Equal(3, KongregateAPI.Stats[string.Empty]);
	}

	[Fact]
	public void GuestPlaysTheSharedProfileUntilALoginLoadsTheirOwn()
	{
		string file = PlayerTests.TempPrefs();
		try {
			Game.ToGarage(kongUser: "bob:42", prefsFile: file);
			P.Cash = 777;
			P.IsMusicEnabled = false;
			Game.Do("quit");

			// Booting with no user makes a guest. The guest plays the shared profile at 5200 cash
			// with music on, because the 777 cash and the muted music were saved for the signed-in
			// user.
			Game.ToGarage(prefsFile: file);
			Assert.True(KongregateAPI.isGuest);
			Assert.False(Social.IsLoggedIn());
			Assert.Null(Social.GetID());
			Assert.Contains("portal sign-in: no user configured", Engine.Log);
			Assert.Equal(5200, P.Cash);
			AudioSource music = GameObject.Find("menuMusic").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);

			// Logging in through KONG_USER loads that user's own profile: 777 cash, music stopped,
			// and a second Loaded stat. A different user then boots back at 5200.
			Environment.SetEnvironmentVariable("KONG_USER", "bob:42");
			Social.Login();
			Assert.Equal("bob", Social.GetMe().name);
			Assert.Equal(777, P.Cash);
			Assert.False(music.isPlaying);
			Assert.Equal(2, LoadedStats());

			Game.ToGarage(kongUser: "alice:7", prefsFile: file);
			Assert.Equal(5200, P.Cash);
		} finally {
			File.Delete(file);
		}
	}

	[Fact]
	public void OfflineStartConnectsWhenTheNetworkOpens()
	{
		// Starting offline stays in the garage (level 1) with no connection, login or stats. The
		// "online" command later connects, signs in and submits Loaded once.
		Game.Start(online: false, kongUser: "bob:42");
		Engine.Run(3);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(KongregateAPI.isConnected);
		Assert.False(Social.IsLoggedIn());
		Assert.Equal(0, LoadedStats());

		Game.Do("online");
		Assert.Contains("Kongregate API connected as bob (42)", Engine.Log);
		Assert.True(Social.IsLoggedIn());
		Assert.Equal("Loaded", Social.getStatID(eLeaderboard.Loaded));
		Assert.Equal(1, LoadedStats());
	}
}
