using UnityEngine;
using System.Collections;

public class PluginHelper
{
	public static eFacebookShareType LastFacebookCoinType;

	public static IEnumerator OnFacebookShareSuccessEnumerator(object result)
	{
		yield return null;
	}
}
