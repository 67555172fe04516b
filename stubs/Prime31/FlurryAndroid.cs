// Stand-in for Prime31's Flurry (Android) analytics/ads plugin: analytics only log (Debug.Log); ads have no fill.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum FlurryAdPlacement { FullScreen }

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		Debug.Log("Flurry: session start");
	}

	public static void onEndSession()
	{
		Debug.Log("Flurry: session end");
	}

	public static void addUserCookie(string key, string value)
	{
		Debug.Log("Flurry: user cookie " + key + "=" + value);
	}

	public static void setLogEnabled(bool enable)
	{
		Debug.Log("Flurry: log enabled " + enable);
	}

	public static void logEvent(string eventName)
	{
		Debug.Log("Flurry: event " + eventName);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("Flurry: event " + eventName + (isTimed ? " (timed)" : ""));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		string text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("Flurry: event " + eventName + " {" + text + "}");
	}

	/// <summary>
	/// Always false, with no fetch and no wait on the timeout; the plugin asks the Flurry SDK
	/// whether an ad is ready.
	/// </summary>
	public static bool checkIfAdIsAvailable(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		Debug.Log("Flurry: no ad fill for " + adSpace);
		return false;
	}
}
