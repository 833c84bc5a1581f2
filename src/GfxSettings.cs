/*
 * Makes one instance on the first call and hands out the current screen width and height as
 * floats; the enums give quality levels and control kinds fixed numbers.
 */
using UnityEngine;

public class GfxSettings
{
	public enum eQualityDetail
	{
		low = 0,
		medium = 1,
		high = 2,
	}

	public enum eControl
	{
		push = 0,
		tilt = 1,
	}

	private static GfxSettings instance;

	public static GfxSettings Instance()
	{
		if (instance == null) {
			instance = new GfxSettings();
		}
		return instance;
	}

	public float GetScreenWidth()
	{
		return Screen.width;
	}

	public float GetScreenHeight()
	{
		return Screen.height;
	}
}
