/*
 * Static helpers that pass messages to Unity's console only when their flag is set; all three
 * private flags are false, so every call is discarded.
 */
using UnityEngine;

public class Logger
{
	static bool enableLogs = false;
	static bool enableWarnings = false;
	static bool enableErrors = false;
	
	public static void Log(string msg)
	{
		if (enableLogs) Debug.Log(msg);
	}
	public static void Warning(string msg)
	{
		if (enableWarnings) Debug.LogWarning(msg);
	}
	public static void Error(string msg)
	{
		if (enableErrors) Debug.LogError(msg);
	}
}
