/*
 * Records the last applied quality level; applied is null until Apply runs and again after Clear.
 */
using UnityEngine;

public class QualitySetter
{
	public static GfxSettings.eQualityDetail? applied;

	public static void Apply(GfxSettings.eQualityDetail quality)
	{
		applied = quality;
	}

	public static void Clear()
	{
		applied = null;
	}
}
