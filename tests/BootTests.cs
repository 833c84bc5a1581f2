/*
 * xUnit tests of the boot path. Each test boots through Game, advances the engine clock with
 * Engine.Run and then checks the screen text, Engine.Log lines, PlayerPrefs and the loaded level.
 * Together they cover the splash download of bundles, the failure of those downloads after the
 * "offline" command, a second boot without WWW_ROOT that reuses what an online boot stored under
 * the same prefs file, the F11 and Escape screen keys, and how the host reports a failing command
 * without stopping.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void SplashDownloadsBundlesAndOpensTheMainMenu()
	{
		Game.Start();
		// After 0.2 seconds the splash is still downloading. Three more seconds are enough for
		// level 1, the main menu, to load.
		Engine.Run(0.2f);
		Assert.Contains("Downloading maps:", Game.Screen());

		Engine.Run(3);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("http://cdn1.example/assets/Map_Pack_13.unity3d", PlayerPrefs.GetString("RZ_MAPS_URL", ""));
		Assert.Contains("Vehicle_Agera", Engine.Log);
		Assert.Contains("import RoadType_Winter_Normal", Engine.Log);
		Assert.Equal("Import maps ...7", Engine.Log.Find(l => l.StartsWith("Import maps")));
		Assert.NotNull(CGame.Instance.player);
		Assert.Contains("[btn_play]", Game.Screen());
	}

	[Fact]
	public void OfflineDownloadsFail()
	{
		Game.Start();
		Game.Do("offline");
		Engine.Run(3);
		Assert.DoesNotContain("Download vehicles is done!", Engine.Log);
		Assert.Contains(Engine.Log, l => l.Contains("Vehicles9.unity3d: Could not resolve host"));
		Assert.Equal("", PlayerPrefs.GetString("RZ_MAPS_URL", ""));
	}

	[Fact]
	public void OfflineStartServesTheBundlesDownloadedOnline()
	{
		// Both boots share one prefs file. The finally block deletes the file and also the folder
		// named after it with ".cache", so that folder must exist after the boots.
		string prefs = PlayerTests.TempPrefs();
		try {
			Game.ToGarage(prefsFile: prefs);
			GameHost.Execute("quit", TextWriter.Null);
			Game.ToGarage(online: false, prefsFile: prefs);
			Assert.Contains("Download vehicles is done!", Engine.Log);
			Assert.Contains("Import maps ...7", Engine.Log);
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error:"));
			Game.Do("tap btn_play");
			Game.Do("tap btn_drive");
			Engine.Run(2);
			Game.Do("tap btn_start");
			Engine.Run(1);
			Assert.Equal(GameMode.eState.inprogress, Gamelogic.GameMode().State);
			Assert.Contains("Kills 0", Game.Screen());
		} finally {
			File.Delete(prefs);
			Directory.Delete(prefs + ".cache", true);
		}
	}

	[Fact]
	public void F11GoesFullScreenAndEscapeBack()
	{
		Game.ToGarage();
		Game.Do("hold F11");
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920, Screen.width);
		Game.Do("release F11");
		Game.Do("hold Escape");
		Assert.False(Screen.fullScreen);
		Assert.Equal(800, Screen.width);
	}

	[Fact]
	public void CommandErrorsAreToldAndTheHostGoesOn()
	{
		Game.ToGarage();
		GameObject.Find("btn_play").GetComponent<UIButton>().AddInputDelegate((ref POINTER_INFO ptr) => throw new InvalidOperationException("handler fault"));
		StringWriter output = new StringWriter();
		Assert.True(GameHost.Execute("key Foo", output));
		Assert.True(GameHost.Execute("wait abc", output));
		Assert.True(GameHost.Execute("tap btn_play", output));
		// Only the unknown key and the unreadable number write to the output, one line each. The
		// failing tap writes nothing there.
		Assert.Equal("no key Foo\nnot a number of seconds: abc\n", output.ToString());
		Assert.Contains(Engine.Log, l => l.StartsWith("Error: System.InvalidOperationException: handler fault"));
	}
}
