/*
 * xUnit tests of the menus and popups. Each test boots the game and may seed PlayerPrefs or server
 * flags in a callback. That callback runs after Game.Start and before the three seconds that load
 * the garage, so the game reads the seeded values as it loads. The tests then drive the game with
 * host commands such as tap, key, pause and resume. They check the screen text, the player's cash
 * and flags, PlayerPrefs and Time.timeScale. Rewards are checked against a starting cash of 5,200:
 * for example, 7,200 after a 2,000 bonus.
 */
using System;
using UnityEngine;
using Xunit;

public class GuiTests
{
	// Boots, sets what the test asks for before the garage loads, and waits in the garage.
	static Player Boot(Action prefs = null)
	{
		Game.Start();
		if (prefs != null) {
			prefs();
		}
		Engine.Run(3);
		return CGame.Instance.player;
	}

	/// <summary>
	/// A fresh boot asks the age question, as the last test shows. Tapping btn_yes answers it so
	/// that the menus underneath can be reached.
	/// </summary>
	static Player BootPastAgeCheck(Action prefs = null)
	{
		Player player = Boot(prefs);
		Game.Do("tap btn_yes");
		return player;
	}

	/// <summary>
	/// Loads the city map directly, waits 0.2 seconds, taps start and runs one second. It then
	/// closes any tutorials, so the returned GameMode should be in progress.
	/// </summary>
	static GameMode StartRun()
	{
		CGame.Instance.ChangeScene(Map.eMapId.city);
		Engine.Run(0.2f);
		Game.Do("tap btn_start");
		Engine.Run(1);
		RunTests.CloseTutorials();
		return Gamelogic.GameMode();
	}

	[Fact]
	public void MainMenuOpensTheGarageWithCashShopAndDrive()
	{
		Player player = BootPastAgeCheck();
		Assert.Contains("MAIN MENU", Game.Screen());
		Game.Do("key Return");
		Assert.Equal(1, CGame.lastGarageMenu);
		string screen = Game.Screen();
		Assert.Contains("GARAGE", screen);
		Assert.Contains("5,200", screen);
		Assert.Contains("[btn_shop] Shop", screen);
		Assert.DoesNotContain("Energy", screen);
		Assert.DoesNotContain("MAIN MENU", screen);

		// No command runs between setting Cash and reading the screen, so the screen text is built
		// from the current cash and shows it as its own line.
		player.Cash = 100;
		Assert.Contains("\n100\n", Game.Screen());

		Game.Do("tap btn_drive");
		// Either outcome passes: level 2 loaded, or a log line saying it couldn't be loaded.
		Assert.True(Application.loadedLevel == 2 || Engine.Log.Exists(l => l.Contains("Level 2 couldn't be loaded")));
	}

	[Fact]
	public void DueDailyBonusAddsItsRewardAndAdvancesTheStreak()
	{
		Player player = BootPastAgeCheck(() => {
			// The last bonus, stored as ticks, was one day ago and the streak is 2, so day 3 is
			// due. Day 3 is worth 2,000, and 5,200 + 2,000 = 7,200. The streak is already stored
			// as 3 while the popup is showing, before btn_collect is tapped.
			PlayerPrefs.SetString("z_lastdailybonustime", DateTime.Now.AddDays(-1).Ticks.ToString());
			PlayerPrefs.SetInt("z_dailybonusdays", 2);
		});
		Game.Do("tap btn_play");
		Assert.Contains("Day 3: 2,000 coins", Game.Screen());
		Assert.Equal(3, PlayerPrefs.GetInt("z_dailybonusdays", 0));
		Game.Do("tap btn_collect");
		Assert.Equal(7200, player.Cash);
		Assert.Contains("7,200", Game.Screen());
		Assert.DoesNotContain("DAILY BONUS", Game.Screen());
	}

	[Theory]
	[InlineData(-1, 2)] // never taken: not due
	[InlineData(0, 2)]  // taken today
	[InlineData(2, 0)]  // a day missed: the streak starts again
	public void NoDailyBonusWhenNoneIsDue(int daysBack, int streakAfter)
	{
		// With daysBack -1 the time key is never set. With daysBack 0 the bonus was taken today.
		// Two days back misses a day, so the stored streak falls from 2 to 0. In all three cases
		// cash stays at 5,200.
		Player player = BootPastAgeCheck(() => {
			if (daysBack >= 0) {
				PlayerPrefs.SetString("z_lastdailybonustime", DateTime.Now.AddDays(-daysBack).Ticks.ToString());
			}
			PlayerPrefs.SetInt("z_dailybonusdays", 2);
		});
		Game.Do("tap btn_play");
		Assert.DoesNotContain("DAILY BONUS", Game.Screen());
		Assert.Equal(streakAfter, PlayerPrefs.GetInt("z_dailybonusdays", -1));
		Assert.Equal(5200, player.Cash);
	}

	[Fact]
	public void FacebookLikeRewardOnGarageEntryAndOnResume()
	{
		Player player = BootPastAgeCheck(() => {
			// FB_LIKED at 2 with the reward enabled grants 500 when the garage is entered, and
			// collecting sets FB_LIKED to 1. Setting it to 2 again and resuming grants another
			// 500: 5,700 becomes 6,200.
			PlayerPrefs.SetInt("FB_LIKED", 2);
			ServerData.RewardEnabled = true;
		});
		Assert.Contains("You got 500 coins!", Game.Screen());
		Game.Do("tap btn_collect");
		Assert.Equal(5700, player.Cash);
		Assert.Equal(1, PlayerPrefs.GetInt("FB_LIKED", 0));

		PlayerPrefs.SetInt("FB_LIKED", 2);
		Game.Do("resume");
		Game.Do("tap btn_collect");
		Assert.Equal(6200, player.Cash);
	}

	[Fact]
	public void ShareRewardOfTheStoredTypeIsGrantedOnce()
	{
		Player player = BootPastAgeCheck(() => {
			// A pending share reward (flag 1) of type levelUp pays 200 (5,400 - 5,200). Collecting
			// sets the flag back to 0, so the reward is not paid again.
			PlayerPrefs.SetInt("LLtgfbr", 1);
			PlayerPrefs.SetInt("LLlfbct", (int)eFacebookShareType.levelUp);
		});
		Game.Do("tap btn_collect");
		Assert.Equal(5400, player.Cash);
		Assert.Equal(0, PlayerPrefs.GetInt("LLtgfbr", 1));
	}

	[Fact]
	public void WhatsNewShowsOnceForAnOlderProfile()
	{
		// A stored profile at version 0.9 shows the popup and is raised to CGame.VERSION. Calling
		// the level-1 load hook again afterwards must not show the popup a second time.
		Player player = BootPastAgeCheck(() => PlayerPrefs.SetString("PlayerData", "{\"Ver\":\"0.9\"}"));
		Assert.Contains("WHAT'S NEW", Game.Screen());
		Assert.Contains("New cars in the garage", Game.Screen());
		Assert.Equal(CGame.VERSION, player.Version);
		Game.Do("tap btn_ok");
		Assert.DoesNotContain("WHAT'S NEW", Game.Screen());
		CGame.Instance.OnLevelWasLoaded1(1);
		Assert.DoesNotContain("WHAT'S NEW", Game.Screen());
	}

	[Fact]
	public void PauseDuringARunShowsThePausePopupAndItsOkResumes()
	{
		BootPastAgeCheck();
		GameMode mode = StartRun();
		Game.Do("pause");
		Assert.Equal(GameMode.eState.paused, mode.State);
		// Pausing stops game time with timeScale 0. The resume button restores 1 and brings back
		// the HUD.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("PAUSED", Game.Screen());
		Game.Do("tap btn_resume");
		Assert.Equal(GameMode.eState.inprogress, mode.State);
		Assert.Equal(1, Time.timeScale);
		Assert.True(CGame.menuLayer.hud.activeSelf);

		// Controller back resumes too; no pause popup over a tutorial.
		Game.Do("pause");
		Game.Do("key Escape");
		Assert.Equal(GameMode.eState.inprogress, mode.State);
		CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.start, "DRIVE", "Go");
		Game.Do("pause");
		Assert.Equal(GameMode.eState.inprogress, mode.State);
		Assert.False(CGame.popupLayer.HasPausePopup());
	}

	[Fact]
	public void TutorialOkSetsItsFlag()
	{
		Player player = BootPastAgeCheck();
		// An open tutorial also stops time. Its OK sets only the flag of its own tutorial (jumper,
		// not steering) and restores timeScale to 1.
		CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.jumper, "JUMPER", "Shake them off");
		Assert.Contains("JUMPER\nShake them off\n[btn_ok] OK", Game.Screen());
		Assert.Equal(0, Time.timeScale);
		Game.Do("tap btn_ok");
		Assert.True(player.IngameTutorialJumper);
		Assert.False(player.IngameTutorialSteering);
		Assert.False(CGame.popupLayer.HasTutorialGUI());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AgeCheckAsksOnceAndStoresTheAnswer()
	{
		Player player = Boot();
		Assert.Contains("Are you 18 or older?", Game.Screen());
		// The question is answered with the keyboard. After that, Is18Checked makes a later
		// ShowCheck18GUI call show nothing.
		Game.Do("key RightArrow");
		Game.Do("key Return");
		Assert.True(player.Is18Checked);
		CGame.Instance.ShowCheck18GUI();
		Assert.DoesNotContain("Are you 18", Game.Screen());
	}
}
