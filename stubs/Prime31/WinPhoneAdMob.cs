// Stand-in for Prime31's Windows Phone AdMob plugin: ads have no fill here, so a load only logs.
using UnityEngine;

namespace Prime31.WinPhoneAdMob
{
	public static class WinPhoneAdMob
	{
		public static void loadInterstitial(string adUnitId, bool isTesting)
		{
			Debug.Log("WinPhoneAdMob.loadInterstitial(" + adUnitId + "): no ad fill");
		}
	}
}
