using UnityEngine;

public class SetQuality
{
	// The web build has no device list: a large screen counts as a strong machine.
	public static GfxSettings.eQualityDetail AutoDetect()
	{
		if (Screen.width >= 1024) {
			return GfxSettings.eQualityDetail.high;
		}
		return Screen.width >= 800 ? GfxSettings.eQualityDetail.medium : GfxSettings.eQualityDetail.low;
	}

	public static void Set()
	{
		GfxSettings.eQualityDetail quality = CGame.Instance.player.Quality;
		QualitySetter.Apply(quality);
		Debug.Log("Quality set: " + quality);
	}
}
