/*
 * Static helpers: a coroutine that slows game time, cash formatting such as 1234567 to
 * "1,234,567", and cubic Hermite interpolation.
 */
using UnityEngine;
using System.Collections;

public class Util
{
	public static IEnumerator BulletTime(float timeScale, float duration)
	{
		Time.timeScale = timeScale;
		// WaitForSeconds counts scaled time, so this product makes duration real seconds: 0.5 at
		// scale 0.2 waits 0.1 scaled seconds, which take 0.5 real ones.
		yield return new WaitForSeconds(duration * timeScale);
		Time.timeScale = 1;
	}

	public static Texture GetBlurredRender(Camera cam)
	{
		return new Texture2D(Screen.width, Screen.height);
	}

	public static string FormatCash(int cash)
	{
		return cash.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static Vector3 Hermite(Vector3 p0, Vector3 v0, Vector3 p1, Vector3 v1, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return p0 * (2 * t3 - 3 * t2 + 1) + v0 * (t3 - 2 * t2 + t) + p1 * (-2 * t3 + 3 * t2) + v1 * (t3 - t2);
	}
}
