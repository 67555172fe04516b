// Stand-in for the Google Analytics Plugin for Unity (v3)'s GoogleAnalyticsV3 component: hits are only logged (Debug.Log).
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() { Debug.Log("GoogleAnalytics: session start"); }
	public void StopSession() { Debug.Log("GoogleAnalytics: session stop"); }
	public void DispatchHits() { Debug.Log("GoogleAnalytics: dispatch hits"); }
	public void LogScreen(string title) { Debug.Log("GoogleAnalytics: screen " + title); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalytics: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " = " + value);
	}
}
