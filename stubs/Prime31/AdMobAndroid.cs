// Stand-in for Prime31's AdMob (Android) banner settings: the banner size and placement the game names.
public enum AdMobAndroidAd { phone320x50 }

public enum AdMobAdPlacement { BottomCenter }
