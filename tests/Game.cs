/*
 * Test helpers that boot the game through GameHost after setting the environment variables it
 * reads: WWW_ROOT (the data/www folder, removed when offline), KONG_USER and PLAYERPREFS_FILE,
 * where a null argument removes the variable. These variables, Engine and the game's static state
 * are shared by the whole process, and the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, with the settings a test asks for.
public static class Game
{
	public static readonly string Root = FindRoot();

	/// <summary>
	/// Walks up from the test binaries' folder to the first one holding Game.csproj. Root is
	/// computed once, when Game is first used.
	/// </summary>
	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	public static void Start(bool online = true, string kongUser = null, string prefsFile = null)
	{
		Environment.SetEnvironmentVariable("WWW_ROOT", online ? Path.Combine(Root, "data", "www") : null);
		Environment.SetEnvironmentVariable("KONG_USER", kongUser);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		GameHost.Boot();
	}

	// Boots and waits in the garage.
	public static void ToGarage(bool online = true, string kongUser = null, string prefsFile = null)
	{
		Start(online, kongUser, prefsFile);
		Engine.Run(3);
	}

	public static string Screen()
	{
		return GameHost.ScreenText();
	}

	public static void Do(string command)
	{
		GameHost.Execute(command, TextWriter.Null);
	}
}
