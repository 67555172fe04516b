// Online play: NetworkControllerManager over the Photon stand-in (one local room, this client its
// master), from the main menu's Play online and Deathmatch as a returning player. What the master sends to
// Others reaches nobody here; a client's side is the [RPC] call the network would make.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	// A coarser clock (a tenth of a second a frame, or what is given) for the long animations and match clocks.
	static void Coarse(Func<bool> done, int maxFrames, float frameTime = 0.1f)
	{
		float step = EngineHost.FrameTime;
		try
		{
			EngineHost.FrameTime = frameTime;
			Game.RunUntil(done, maxFrames);
		}
		finally { EngineHost.FrameTime = step; }
	}

	static bool Drawn(string text) { return EngineHost.GuiRecord.Any(x => x.Text == text); }

	static void Click(string text)
	{
		GuiEntry e = EngineHost.GuiRecord.Last(x => x.Text == text);
		EngineHost.Click(e.Rect.center.x, e.Rect.center.y);
		EngineHost.RunFrames(2);
	}

	static void Send(string target, string message)
	{
		GameObject.Find(target).SendMessage(message, SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(2);
	}

	// A returning player (tutorial played) taps through the title, presses a main-menu button (Play online
	// or Deathmatch) and makes a profile; the connectivity probe answers, so the mode is online.
	static void FromTheMenu(float x, float y, int scene)
	{
		Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		Game.RunUntil(() => TouchScreen.staticScript != null && TouchScreen.staticScript.touchToStart.activeSelf, 600);
		EngineHost.Click(568, 320);
		Game.RunUntil(() => Application.loadedLevel == 1 && GameObject.Find("MainMenu") != null, 50);
		EngineHost.RunFrames(2);
		EngineHost.Click(x, y);
		EngineHost.RunFrames(3);
		Send("MainMenu", "NewContinue");
		GameObject.Find("UserName").GetComponent<UIInput>().text = "bob";
		Send("MainMenu", "SubmitStartGame");
		Game.RunUntil(() => Application.loadedLevel == scene, 50);
		Assert.True(GameManager.IsMultiplay);
		NetworkControllerManager.staticScript.timeFindingMatch = 1f;      // the inspector's waits, shortened
		NetworkControllerManager.staticScript.timeAutoChooseTank = 1f;
	}

	// From ChooseMap: Play finds a room (this client creates it), then the tank choice, then the map.
	internal static void MatchToTheRace()
	{
		FromTheMenu(883, 203, Common.sceneChooseMap);
		Send("ChooseMapManager", "PlayGame");
		Game.RunUntil(() => NetworkControllerManager.HaveConnected(), 10);
		Assert.True(NetworkControllerManager.IsFindingMatch);
		EngineHost.Step();
		Assert.True(Drawn("Finding players... 1/5"));
		Game.RunUntil(() => Application.loadedLevel == Common.sceneShowroom, 100);
		Assert.True(NetworkControllerManager.IsChoosingTank);
		Assert.False(PhotonNetwork.room.open);
		Game.RunUntil(() => GameManager.IsIngameScene(), 100);                 // the auto-choose timer locks the shown tank
		Game.RunUntil(() => GameModel.IsGameStarted, 500);
	}

	// The cars drive through every checkpoint of every lap.
	static void DriveToTheLine(Car car)
	{
		int checkpoints = GameObject.Find("CheckPoints").transform.childCount;
		for (int lap = 0; lap < GameModel.LapNo; lap++)
			for (int i = 0; i < checkpoints; i++)
			{
				GameObject target = GameObject.Find("Checkpoint" + i);
				car.transform.position = target.transform.position;
				car.gameObject.SendMessage("OnTriggerEnter", target.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
			}
		EngineHost.Step();
	}

	[Fact]
	public void OnlineRaceMatchesChoosesTanksFillsWithAIAndShowsTheResults()
	{
		MatchToTheRace();
		Assert.Equal(0, GameManager.NetworkNumber);
		Assert.Equal(1, GameManager.NumberOfPlayers);
		Car player = GameModel.PlayerCar;
		Assert.Equal(ShowRoomManager.selectedTankIndex + 1, NetworkControllerManager.TankTypeList[0]);
		Assert.Equal(5, NetworkControllerManager.TankTypeList.Distinct().Count());   // the AI sides got the other tanks
		Assert.Equal(5, GameModel.AllCars.Count);
		Assert.Equal(4, GameModel.LivingAICars.Count);
		Assert.All(GameModel.LivingAICars, ai => Assert.Equal(" " + ai.carName, ai.displayNameTextMesh.text));   // names came by message

		foreach (Car car in GameModel.AllCars.ToList()) DriveToTheLine(car);
		Assert.Equal(player, GameModel.ResultCar[0]);
		Assert.Equal(1, player.PositionMultiplay);
		Assert.True(GameModel.HadEndMatch);
		Coarse(() => Drawn("Next"), 400);                                 // the results board after the rank, stars and gold
		Assert.True(Drawn("bob"));
		Click("Next");
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneChooseMap, Application.loadedLevel);       // ready to match again
		Assert.False(PhotonNetwork.connected);
		Assert.False(NetworkControllerManager.HaveConnected());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FindingStopsByItsCancelTheBackKeyOrPlayAgain()
	{
		FromTheMenu(883, 203, Common.sceneChooseMap);
		UILabel play = GameObject.Find("PlayLabel").GetComponent<UILabel>();
		Send("ChooseMapManager", "PlayGame");
		Game.RunUntil(() => NetworkControllerManager.HaveConnected(), 10);
		EngineHost.Step();
		Click("Cancel");                                                   // the finding dialog's button
		Assert.False(PhotonNetwork.connected);
		Assert.False(NetworkControllerManager.IsMatchingMultiplay);
		Assert.Equal("NEXT", play.text);

		Send("ChooseMapManager", "PlayGame");
		EngineHost.Key(KeyCode.Escape);                                    // the phone's back key cancels instead of leaving
		EngineHost.RunFrames(2);
		Assert.False(NetworkControllerManager.IsFindingMatch);
		Assert.False(PhotonNetwork.connected);

		Send("ChooseMapManager", "PlayGame");
		Send("ChooseMapManager", "PlayGame");                              // Play again stops the search
		Assert.False(NetworkControllerManager.IsMatchingMultiplay);
		EngineHost.RunFrames(100);
		Assert.Equal(Common.sceneChooseMap, Application.loadedLevel);
		Assert.False(Drawn("Cancel"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnlineDeathmatchIsHostedFilledWithAIScoredAndEndsByTime()
	{
		FromTheMenu(896, 293, Common.sceneShowroom);                      // Deathmatch: the showroom, then map 12
		Send("ShowRoomManager", "PlayGame");
		Game.RunUntil(() => Application.loadedLevel == Common.sceneDeathMap, 50);
		Game.RunUntil(() => GameModel.IsGameStarted, 500);
		Assert.True(NetworkControllerManager.HaveConnected());
		Assert.Equal(5, GameModel.AllCars.Count);
		Assert.All(GameModel.LivingAICars, ai => Assert.IsType<DeadmatchAIController>(ai.carController));

		Car player = GameModel.PlayerCar;
		player.OnTargetHit(GameModel.LivingAICars[0], 10000f, BaseAmmunition.TypeAmmo.Normal);
		Assert.Equal(5, player.DeathmathScore);
		Assert.Equal(5, NetworkControllerManager.CurrentRoomInfo.deathmatchScore);
		Coarse(() => !PhotonNetwork.room.visible, 800, 0.5f);              // 6.5 minutes; nobody joins in the last 30 s
		Assert.False(GameModel.IsEndMatch());
		Coarse(() => GameModel.IsEndMatch(), 80, 0.5f);
		Assert.Equal(player, GameModel.ResultCar[0]);
		Coarse(() => Drawn("Next"), 400);
		Click("Next");
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneMainMenu, Application.loadedLevel);
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void LeavingMidRaceGoesToChooseMapAndLosingTheRoomTellsThePlayer()
	{
		MatchToTheRace();
		GuiEntry pause = EngineHost.GuiRecord.Last(x => x.Kind == "Button" && x.Texture != null && x.Texture.Contains("pause"));
		EngineHost.Click(pause.Rect.center.x, pause.Rect.center.y);
		EngineHost.RunFrames(2);
		Assert.Equal(1f, Time.timeScale);                                  // online the match goes on
		Click("Exit");
		Game.RunUntil(() => Application.loadedLevel == Common.sceneChooseMap, 10);
		Assert.False(PhotonNetwork.connected);

		Send("ChooseMapManager", "PlayGame");
		Game.RunUntil(() => GameManager.IsIngameScene(), 200);
		Game.RunUntil(() => GameModel.IsGameStarted, 500);
		PhotonNetwork.LoseConnection();                                    // the network drops this client
		Assert.True(NetworkControllerManager.ReconnectingToServer);        // it tries to get back into its room,
		Game.RunUntil(() => NetworkControllerManager.IsShowingDialog(), 10);    // which closed with it
		Assert.False(NetworkControllerManager.ReconnectingToServer);
		Assert.True(NetworkControllerManager.DisconnectToServer);
		EngineHost.Step();
		Click("OK");
		Game.RunUntil(() => Application.loadedLevel == Common.sceneChooseMap, 10);
		Assert.False(NetworkControllerManager.IsShowingDialog());
		Assert.False(NetworkControllerManager.DisconnectToServer);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AClientAppliesWhatTheMasterSendsToOthers()
	{
		MatchToTheRace();
		NetworkControllerManager network = NetworkControllerManager.staticScript;
		Car[] cars = GameModel.AllCars.ToArray();
		int[] ids = cars.Select(car => car._networkView.viewID).Reverse().ToArray();
		network.RPCUpdateHealth(10, ids[0]);
		Assert.Equal(10f, cars[4].CurrentHealth);
		network.RPCRankCars(ids);
		Assert.Equal(4, cars[0].currentRank);
		network.RPCNotification("1_0_0_1_Sam took the lead");
		EngineHost.Step();
		Assert.True(Drawn("Sam took the lead"));
		network.RPCEndMatch(0, 1, ids);
		Assert.True(GameModel.HadEndMatch);
		Assert.Equal(cars.Reverse(), GameModel.ResultCar);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SinglePlayerRaceStaysOffline()
	{
		Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		EngineHost.RunFrames(2);
		GameManager.StaticSript.CreateNewProfile("alice");
		GameManager.StartNormalMode(Common.sceneInGame1, 0);
		Game.RunUntil(() => GameModel.IsGameStarted, 500);
		Assert.False(NetworkControllerManager.HaveConnected());
		Assert.False(NetworkControllerManager.IsShowingDialog());
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.All(GameModel.AllCars, car => Assert.False(car._networkView.enabled));
	}
}
