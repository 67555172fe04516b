// Stand-in for the Chartboost Unity SDK: interstitial ads have no fill here, so caching and showing only log.
using UnityEngine;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public static void cacheInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no interstitial to cache at " + location + " (no fill)");
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no interstitial to show at " + location + " (no fill)");
		}
	}

	// Stand-in for Chartboost's CBLocation: a named place in the game where an ad may show.
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) { this.name = name; }

		public override string ToString() { return name; }
	}
}
