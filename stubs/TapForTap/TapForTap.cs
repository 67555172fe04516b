// Stand-in for the TapForTap Unity plugin: the app wall has no fill here, so showing it only logs; the listener interfaces the game implements.
using UnityEngine;

public static class TapForTap
{
	public static void ShowAppWall()
	{
		Debug.Log("TapForTap: app wall has no fill");
	}
}

public interface ITapForTapAdView
{
	void OnTapAd();
	void OnReceiveAd();
	void OnFailToReceiveAd(string reason);
}

public interface ITapForTapInterstitial
{
	void OnReceive();
	void OnShow();
	void OnTap();
	void OnDismiss();
	void OnFail(string reason);
}

public interface ITapForTapAppWall
{
	void OnShow();
	void OnTap();
	void OnDismiss();
	void OnFail(string reason);
}
