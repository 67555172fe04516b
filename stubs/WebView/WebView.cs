// Stand-in for the web-view plugin that showed the Tapjoy offer wall: no web view can be shown here, so it only logs.
using UnityEngine;

public static class WebView
{
	public static void ShowTapjoyWebview(string url)
	{
		Debug.Log("WebView: can't show the offer wall " + url + " (no web view)");
	}
}
