/*
 * Defines the analytics contract and an adapter that writes each event and its parameters to the
 * Unity log.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IAnalyticsAdapter
{
	public abstract void TrackEvent(eEvent ev, Dictionary<string, string> pars, bool timed = false);
}

public class AnalyticsAdapter : IAnalyticsAdapter
{
	public override void TrackEvent(eEvent ev, Dictionary<string, string> pars, bool timed = false)
	{
		string text = string.Empty;
		foreach (KeyValuePair<string, string> p in pars) {
			// Each pair is appended as " key=value", so an empty dictionary logs only the event
			// name.
			text += " " + p.Key + "=" + p.Value;
		}
		Debug.Log("Analytics: " + ev + text);
	}
}
