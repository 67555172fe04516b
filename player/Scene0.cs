// Scene 0, the boot scene: GameManager with its inspector values and data files, and the persistent
// managers beside it on the same object, in the order their Awake and Start need.
using UnityEngine;

public static partial class Scenes
{
	static void Scene0()
	{
		MainCamera();

		GameObject root = Obj("GameManager");
		Add<PlayerData>(root);            // installs the EncryptedPlayerPrefs keys
		Add<GoldAndScrewPanelUI>(root);   // the Gold setter in GameManager.Awake shows it
		root.AddComponent<AudioSource>();
		Add<SoundManager>(root);
		Add<Logs>(root);
		Add<TransactionLog>(root);
		Add<PHPHandler>(root);
		Add<ParseHandler>(root);
		Add<EventManager>(root);
		Add<DailyMissionsManager>(root);
		Add<AchievementHandler>(root);
		Add<TankTextureManager>(root);
		Add<FacebookManager>(root);
		Add<TotalProgressManager>(root);
		Add<GoogleIABEventListener>(root);
		Add<TimerCheckInGame>(root);
		Add<MovedImagesManager>(root);
		GameObject network = Obj("NetworkControllerManager", root.transform);
		network.AddComponent<PhotonView>();
		Add<NetworkControllerManager>(network);
		GameObject effects = Obj("EffectManager", root.transform);
		EffectManager effectManager = Add<EffectManager>(effects);
		effectManager.effectPoolParent = Obj("EffectPool", effects.transform).transform;

		GameManager gm = Add<GameManager>(root);
		gm.isDebugMode = false;
		gm.dailyMissionText = Data("dailyMission.txt");
		gm.descriptionAchievementText = Data("descriptionAchievement.txt");
		gm.vnIPText = Data("vnIP.txt");
		gm.googleAnalytics = root.AddComponent<GoogleAnalyticsV3>();
		gm.networkControllerManagerObj = network;
	}
}
