// The game's online-play controller (scene singleton on the GameManager object, beside a PhotonView): a static
// facade over Photon. It finds a room (matching), runs the tank choice and the move to the map scene, and carries
// the in-match messages: each static command sends an RPC through the manager's PhotonView, and the [RPC] method of
// the same message applies it where it arrives. The master client is authoritative (it places the tanks, fills the
// empty sides with AI, decides finishes and the end): what it has already applied goes to Others, what a client
// asks of it goes to the MasterClient, and what every client must do alike goes to All.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkControllerManager : MonoBehaviour
{
	public static NetworkControllerManager staticScript;

	// Inspector: how long the master of a new race room waits for other players before AI fills the empty sides,
	// the tank choice's auto-lock, and how long a player who has locked waits for the others.
	public float timeFindingMatch = 10f;
	public float timeAutoChooseTank = 15f;
	public float timeCheckPlayerInviAppTank = 10f;

	// The lost-connection dialog, which blocks the scenes' input; the finding dialog (IsFindingMatch) leaves ChooseMap's Play (stop) and Back working.
	private static bool isShowingDialog = false;

	// Race scenes by ChooseMap index 1-6, as ShowRoomManager.LoadMapScene loads them; index 0 (tournament) takes one at random.
	static readonly int[] mapScenes = { 0, Common.sceneInGame6, Common.sceneInGame2, Common.sceneInGame1, Common.sceneInGame4, Common.sceneInGame3, Common.sceneInGame5 };

	PhotonView view;
	float findingTime;

	// Match state read and written by the scenes. The tank lists hold one slot per car of a match (GameManager.NumberOfCarPerMatch).
	public static NetworkCurrentRoomInfo CurrentRoomInfo { get; set; } = new NetworkCurrentRoomInfo();
	public static List<Car> AllCarScripts { get; set; } = new List<Car>();
	public static List<Car> DisconnectCarScripts { get; set; } = new List<Car>();
	public static int[] TankTypeList { get; set; } = new int[5];
	public static int[] UpgradeList { get; set; } = new int[5];
	public static bool DisconnectToServer { get; set; }
	public static bool ReconnectingToServer { get; set; }
	public static bool IsFindingMatch { get; set; }
	public static bool IsChoosingTank { get; set; }
	public static bool IsWaitingChooseTank { get; set; }
	public static bool IsMatchingMultiplay { get; set; }
	public static bool IsReconnectingIn { get; set; }
	public static float TimeAutoChooseTank { get; set; }
	public static float TimeCheckPlayerInviAppTank { get; set; }

	void Awake()
	{
		staticScript = this;
		view = GetComponent<PhotonView>();
		ResetState();
	}

	// In an online match: connected to Photon and inside a room.
	public static bool HaveConnected()
	{
		return PhotonNetwork.connected && PhotonNetwork.room != null;
	}

	public static bool IsShowingDialog()
	{
		return isShowingDialog;
	}

	static void Send(string method, PhotonTargets target, params object[] args)
	{
		staticScript.view.RPC(method, target, args);
	}

	static Car FindCar(int viewID)
	{
		PhotonView carView = PhotonView.Find(viewID);
		return carView == null ? null : carView.GetComponent<Car>();
	}

	static Car CarOfSide(int side)
	{
		foreach (Object o in FindObjectsOfType(typeof(Car)))
			if (((Car)o).ownerSide == side) return (Car)o;
		return null;
	}

	static void ResetState()
	{
		CurrentRoomInfo = new NetworkCurrentRoomInfo();
		AllCarScripts = new List<Car>();
		DisconnectCarScripts = new List<Car>();
		TankTypeList = new int[5];
		UpgradeList = new int[5];
		DisconnectToServer = ReconnectingToServer = false;
		IsFindingMatch = IsChoosingTank = IsWaitingChooseTank = IsMatchingMultiplay = IsReconnectingIn = false;
		TimeAutoChooseTank = TimeCheckPlayerInviAppTank = 0f;
		isShowingDialog = false;
	}

	// ---------------- Lobby, matching and tank choice ----------------

	// A race (from ChooseMap, with the map shown) or a deathmatch (from its map scene, 0): connect, join a room of
	// the same kind or create one. ChooseMap shows the finding dialog until the tank choice starts.
	public static void StartMatching(int mapIndex)
	{
		if (IsMatchingMultiplay) return;
		IsMatchingMultiplay = true;
		IsFindingMatch = !GameManager.IsDeathMap;
		staticScript.findingTime = 0f;
		CurrentRoomInfo = new NetworkCurrentRoomInfo();
		CurrentRoomInfo.mapIndex = mapIndex;
		if (PhotonNetwork.connected)
			staticScript.OnJoinedLobby();
		else
			PhotonNetwork.ConnectUsingSettings(Common.photonAppVersion);
	}

	public static void StopMatching()
	{
		IsMatchingMultiplay = false;
		IsFindingMatch = false;
		if (PhotonNetwork.connected) PhotonNetwork.Disconnect();
		if (GameManager.CurrentSceneIndex == Common.sceneChooseMap) ChooseMapManager.StopMatching();
	}

	public static void ClickCancelFindingFromOutside()
	{
		StopMatching();
	}

	static Hashtable RoomProperties()
	{
		Hashtable properties = new Hashtable();
		properties["mode"] = GameManager.IsDeathMap ? 1 : 0;
		properties["map"] = CurrentRoomInfo.mapIndex;
		return properties;
	}

	void OnJoinedLobby()
	{
		if (ReconnectingToServer)
			PhotonNetwork.JoinRoom(CurrentRoomInfo.roomName);
		else if (IsMatchingMultiplay)
			PhotonNetwork.JoinRandomRoom(RoomProperties(), (byte)GameManager.NumberOfCarPerMatch);
	}

	void OnPhotonRandomJoinFailed()
	{
		if (IsMatchingMultiplay)
			PhotonNetwork.CreateRoom(null, true, true, GameManager.NumberOfCarPerMatch, RoomProperties(), new string[] { "mode", "map" });
	}

	void OnJoinedRoom()
	{
		CurrentRoomInfo.roomName = PhotonNetwork.room.name;
		// The creator is the master and side 0; a joiner takes the next side.
		CurrentRoomInfo.networkNumber = PhotonNetwork.isMasterClient ? 0 : PhotonNetwork.room.playerCount - 1;
		GameManager.NetworkNumber = CurrentRoomInfo.networkNumber;
		if (GameManager.IsDeathMap)
		{
			// A deathmatch starts at once; a joiner jumps into the running match, without the countdown.
			IsMatchingMultiplay = false;
			GameManager.NumberOfPlayers = PhotonNetwork.room.playerCount;
			if (PhotonNetwork.isMasterClient)
			{
				GameModel.OnDeathmathMultiHosted();
			}
			else
			{
				CurrentRoomInfo.isReconnected = true;
				GameModel.OnDeathmathMultiJoined();
			}
		}
	}

	void Update()
	{
		// The master of a race room waits for players, then everyone goes to the tank choice; AI takes the empty sides.
		if (IsFindingMatch && HaveConnected() && PhotonNetwork.isMasterClient)
		{
			findingTime += Time.deltaTime;
			if (findingTime >= timeFindingMatch || PhotonNetwork.room.playerCount >= PhotonNetwork.room.maxPlayers)
			{
				PhotonNetwork.room.open = false;
				PhotonNetwork.room.visible = false;
				int mapIndex = CurrentRoomInfo.mapIndex;
				if (mapIndex < 1 || mapIndex >= mapScenes.Length) mapIndex = Random.Range(1, mapScenes.Length);
				Send("RPCStartChooseTank", PhotonTargets.All, PhotonNetwork.room.playerCount, mapIndex);
			}
		}
	}

	[RPC]
	public void RPCStartChooseTank(int numberOfPlayers, int mapIndex)
	{
		IsFindingMatch = false;
		IsMatchingMultiplay = false;
		CurrentRoomInfo.mapIndex = mapIndex;
		GameManager.CurrentMapIndex = mapIndex;
		GameManager.NumberOfPlayers = numberOfPlayers;
		TankTypeList = new int[GameManager.NumberOfCarPerMatch];
		UpgradeList = new int[GameManager.NumberOfCarPerMatch];
		IsChoosingTank = true;
		IsWaitingChooseTank = false;
		TimeAutoChooseTank = timeAutoChooseTank;
		TimeCheckPlayerInviAppTank = timeCheckPlayerInviAppTank;
		GameManager.LoadScene(Common.sceneShowroom);
	}

	// The master has locked a client's choice (its own too): the others show it.
	public static void LookChooseTankServer(int tankNumber, int upgradeNumber, int networkClientNumber)
	{
		Send("RPCLookChooseTank", PhotonTargets.Others, tankNumber, upgradeNumber, networkClientNumber);
	}

	[RPC]
	public void RPCLookChooseTank(int tankNumber, int upgradeNumber, int networkClientNumber)
	{
		TankTypeList[networkClientNumber] = tankNumber;
		UpgradeList[networkClientNumber] = upgradeNumber;
		GameManager.OnClientLockChooseTank(networkClientNumber, tankNumber, upgradeNumber);
	}

	public static void LookChooseTankClient(int tankNumber, int upgradeNumber, int networkNumber)
	{
		Send("RPCLockChooseTankOnServer", PhotonTargets.MasterClient, networkNumber, tankNumber, upgradeNumber);
	}

	[RPC]
	public void RPCLockChooseTankOnServer(int networkClientNumber, int tankNumber, int upgradeNumber)
	{
		GameManager.OnServerLockChooseTank(networkClientNumber, tankNumber, upgradeNumber);
	}

	// Everyone has locked: the master gives each side without a player a random tank not chosen yet, and every client loads the map.
	public static void OnCompleteChooseTank()
	{
		List<int> freeTanks = new List<int> { 1, 2, 3, 4, 5 };
		for (int i = 0; i < GameManager.NumberOfPlayers; i++) freeTanks.Remove(TankTypeList[i]);
		for (int i = GameManager.NumberOfPlayers; i < TankTypeList.Length; i++)
		{
			if (freeTanks.Count == 0) freeTanks.AddRange(new int[] { 1, 2, 3, 4, 5 });
			int pick = Random.Range(0, freeTanks.Count);
			TankTypeList[i] = freeTanks[pick];
			UpgradeList[i] = 0;
			freeTanks.RemoveAt(pick);
		}
		Send("RPCLoadMap", PhotonTargets.All, mapScenes[CurrentRoomInfo.mapIndex], TankTypeList, UpgradeList);
	}

	[RPC]
	public void RPCLoadMap(int sceneIndex, int[] tankTypes, int[] upgrades)
	{
		TankTypeList = tankTypes;
		UpgradeList = upgrades;
		IsChoosingTank = false;
		IsWaitingChooseTank = false;
		GameManager.StartNormalMode(sceneIndex, GameManager.Difficulty);
	}

	// Back in ChooseMap or the main menu: no match any more.
	public static void ResetDataNetwork()
	{
		ResetState();
		GameManager.ResetDataMultiplay();
	}

	// Alone in a race room, the master reports its own load and its placed tanks to GameManager; with other players
	// in the match their reports (LoadedInGame, CreatedGameModel) complete GameManager's counts.
	void OnLevelWasLoaded(int level)
	{
		if (HaveConnected() && PhotonNetwork.isMasterClient && !GameManager.IsDeathMap && GameManager.NumberOfPlayers == 1 && Common.GetMapNumber(level) > 0)
			StartCoroutine(ReportMasterReady());
	}

	IEnumerator ReportMasterReady()
	{
		while (GameManager.IsLoadingLevel) yield return null;
		GameManager.OnClientLoadedLevel(GameManager.NetworkNumber);
		while (GameModel.PlayerCar == null) yield return null;
		GameManager.OnGameModelCreated(GameManager.NetworkNumber);
	}

	public static void StartCounting()
	{
		Send("RPCStartCounting", PhotonTargets.All);
	}

	[RPC]
	public void RPCStartCounting()
	{
		GameModel.OnAllClientLoadedIngame();
	}

	public static void LoadedInGame()
	{
		Send("RPCClientLoaded", PhotonTargets.MasterClient, GameManager.NetworkNumber);
	}

	[RPC]
	public void RPCClientLoaded(int networkNumber)
	{
		GameManager.OnClientLoadedLevel(networkNumber);
	}

	public static void CreatedGameModel()
	{
		Send("RPCClientCreatedGameModel", PhotonTargets.MasterClient, GameManager.NetworkNumber);
	}

	[RPC]
	public void RPCClientCreatedGameModel(int networkNumber)
	{
		GameManager.OnGameModelCreated(networkNumber);
	}

	// The master's game model is ready (it then counts); the clients learn it through StartCounting, so nothing is sent.
	public static void OnGameModelLoaded(int networkNumber) {}

	// The master creates every tank through this; each client builds the ones it owns (its own, or the master's AI).
	public static void NetworkCreateTank(int side, int tankType, int upgrade, Vector3 position, Vector3 forward)
	{
		Send("RPCCreateTank", PhotonTargets.All, side, tankType, upgrade, position, forward);
	}

	[RPC]
	public void RPCCreateTank(int side, int tankType, int upgrade, Vector3 position, Vector3 forward)
	{
		if (GameManager.IsDeathMap)
			GameModel.CreateTankDeathmath(side, tankType, upgrade, position, forward);
		else
			GameModel.CreateTank(side, tankType, upgrade, position, forward);
	}

	// The player leaves the match (pause menu Exit, or no countdown in time): back to ChooseMap to match again,
	// or to the main menu from a deathmatch.
	public static void DisconnectInMultilModeByExit()
	{
		Logs.LogTimeQuitMultiplay(GameManager.CurrentSceneIndex, GameModel.MatchTime);
		LeaveMatch();
	}

	static void LeaveMatch()
	{
		DisconnectToServer = false;
		ReconnectingToServer = false;
		if (PhotonNetwork.connected) PhotonNetwork.Disconnect();
		GameManager.LoadScene(GameManager.IsDeathMap ? Common.sceneMainMenu : Common.sceneChooseMap);
	}

	// The connection dropped. In a match the manager tries once to get back into its room; elsewhere, or when that
	// fails, the player is told and sent back (OnDisconnectedFromPhoton).
	void OnConnectionFail()
	{
		if (GameManager.IsIngameScene() && !string.IsNullOrEmpty(CurrentRoomInfo.roomName) && !ReconnectingToServer)
		{
			ReconnectingToServer = true;
			PhotonNetwork.ConnectUsingSettings(Common.photonAppVersion);
		}
		else
		{
			DisconnectToServer = true;
		}
	}

	void OnPhotonJoinRoomFailed()
	{
		ReconnectingToServer = false;
		DisconnectToServer = true;
		PhotonNetwork.Disconnect();
	}

	void OnDisconnectedFromPhoton()
	{
		IsMatchingMultiplay = false;
		IsFindingMatch = false;
		if (DisconnectToServer && !ReconnectingToServer)
		{
			if (GameManager.CurrentSceneIndex == Common.sceneShowroom) Logs.LogShowRoomDisconnect();
			isShowingDialog = true;
		}
	}

	void CloseDisconnectDialog()
	{
		isShowingDialog = false;
		DisconnectToServer = false;
		if (GameManager.CurrentSceneIndex == Common.sceneChooseMap)
			ChooseMapManager.StopMatching();
		else
			GameManager.LoadScene(GameManager.IsDeathMap ? Common.sceneMainMenu : Common.sceneChooseMap);
	}

	// The finding dialog (with Cancel) and the lost-connection dialog (with OK), in the middle of the screen.
	void OnGUI()
	{
		if (!IsFindingMatch && !isShowingDialog) return;
		Rect box = new Rect(Screen.width / 2f - 220f, Screen.height / 2f - 110f, 440f, 220f);
		Rect button = new Rect(Screen.width / 2f - 80f, Screen.height / 2f + 30f, 160f, 56f);
		GUI.Box(box, string.Empty);
		if (IsFindingMatch)
		{
			int players = HaveConnected() ? PhotonNetwork.room.playerCount : 0;
			GUI.Label(new Rect(box.x + 20f, box.y + 30f, box.width - 40f, 60f), "Finding players... " + players + "/" + GameManager.NumberOfCarPerMatch);
			if (GUI.Button(button, "Cancel")) StopMatching();
		}
		else
		{
			GUI.Label(new Rect(box.x + 20f, box.y + 30f, box.width - 40f, 60f), "Lost connection to the game server");
			if (GUI.Button(button, "OK")) CloseDisconnectDialog();
		}
	}

	// ---------------- Names and notifications ----------------

	public static void SendNameServerToClient(string carName, int viewID, bool isAI, int medalCount)
	{
		Send("RPCSetCarName", PhotonTargets.All, carName, viewID, isAI, medalCount);
	}

	[RPC]
	public void RPCSetCarName(string carName, int viewID, bool isAI, int medalCount)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		car.carName = carName;
		car.SetDisplayName(carName, isAI ? 0 : medalCount);
	}

	public static void SendNameClientToServer(string carName)
	{
		Send("RPCClientName", PhotonTargets.MasterClient, carName, GameManager.NetworkNumber);
	}

	[RPC]
	public void RPCClientName(string carName, int networkNumber)
	{
		Car car = CarOfSide(networkNumber);
		if (car != null) SendNameServerToClient(carName, car._networkView.viewID, false, 0);
	}

	// message is "r_g_b_a_text".
	public static void SendNotificationToClient(string message)
	{
		Send("RPCNotification", PhotonTargets.Others, message);
	}

	[RPC]
	public void RPCNotification(string message)
	{
		string[] parts = message.Split(new char[] { '_' }, 5);
		Color color = new Color(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
		GamePresentation.staticScript.AddNotifications(parts[4], false, color, true);
	}

	// ---------------- Car state ----------------

	public static void UpdateHealthOnClient(int health, int viewID)
	{
		Send("RPCUpdateHealth", PhotonTargets.Others, health, viewID);
	}

	[RPC]
	public void RPCUpdateHealth(int health, int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null) car.CurrentHealth = health;
	}

	public static void UpdateScore(int viewID, int score)
	{
		Send("RPCUpdateScore", PhotonTargets.Others, viewID, score);
	}

	[RPC]
	public void RPCUpdateScore(int viewID, int score)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		car.DeathmathScore = score;
		GameModel.UpdateRankCars();
	}

	public static void UpdateRankCarsClient(List<Car> rankCars, Car playerCar)
	{
		int[] viewIDs = new int[rankCars.Count];
		for (int i = 0; i < rankCars.Count; i++) viewIDs[i] = rankCars[i]._networkView.viewID;
		Send("RPCRankCars", PhotonTargets.Others, viewIDs);
	}

	[RPC]
	public void RPCRankCars(int[] viewIDs)
	{
		for (int i = 0; i < viewIDs.Length; i++)
		{
			Car car = FindCar(viewIDs[i]);
			if (car != null) car.currentRank = i;
		}
	}

	public static void UpdateDeathmatchTime(float matchTime)
	{
		Send("RPCDeathmatchTime", PhotonTargets.Others, matchTime);
	}

	[RPC]
	public void RPCDeathmatchTime(float matchTime)
	{
		GameModel.MatchTime = matchTime;
	}

	public static void DieCar(int matchTime, int viewID)
	{
		Send("RPCDieCar", PhotonTargets.Others, matchTime, viewID);
	}

	[RPC]
	public void RPCDieCar(int matchTime, int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null && !car.IsDied && !car.IsDying) car.Die(matchTime, false);
	}

	public static void FinishMatchCar(int matchTime, int viewID, int finishPosition)
	{
		Send("RPCFinishCar", PhotonTargets.Others, matchTime, viewID, finishPosition);
	}

	[RPC]
	public void RPCFinishCar(int matchTime, int viewID, int finishPosition)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		car.PositionMultiplay = finishPosition;
		car.FinishMatch(matchTime);
	}

	public static void FinishMatchAICar(int matchTime, int viewID)
	{
		Send("RPCFinishAICar", PhotonTargets.Others, matchTime, viewID);
	}

	[RPC]
	public void RPCFinishAICar(int matchTime, int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null && !car.IsFinished) car.FinishMatchAI(matchTime);
	}

	public static void FinishMatchClientCar(int viewID, int matchTime)
	{
		Send("RPCClientFinish", PhotonTargets.MasterClient, viewID, matchTime);
	}

	[RPC]
	public void RPCClientFinish(int viewID, int matchTime)
	{
		Car car = FindCar(viewID);
		if (car != null) car.FinishMatch(matchTime);
	}

	// The master's end of the match; the clients take its result order and flags, and show the results.
	public static void EndMatchMultiplay(int allCarDied, int hadEndMatch, List<Car> resultCars)
	{
		int[] viewIDs = new int[resultCars.Count];
		for (int i = 0; i < resultCars.Count; i++) viewIDs[i] = resultCars[i]._networkView.viewID;
		Send("RPCEndMatch", PhotonTargets.Others, allCarDied, hadEndMatch, viewIDs);
	}

	[RPC]
	public void RPCEndMatch(int allCarDied, int hadEndMatch, int[] viewIDs)
	{
		List<Car> result = new List<Car>();
		for (int i = 0; i < viewIDs.Length; i++)
		{
			Car car = FindCar(viewIDs[i]);
			if (car != null) result.Add(car);
		}
		GameModel.ResultCar = result;
		GameModel.AllCarDied = allCarDied == 1;
		GameModel.HadEndMatch = hadEndMatch == 1;
	}

	// Next on the results: the match is over for this player.
	public static void EndGameMultiplay(int rankPlayer)
	{
		Debug.Log("Online match over, place " + (rankPlayer + 1));
		LeaveMatch();
	}

	public static void ChangeDirtyTexOnClient(int viewID)
	{
		Send("RPCDirtyTex", PhotonTargets.Others, viewID);
	}

	[RPC]
	public void RPCDirtyTex(int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null && !car.IsDirtyTex) car.ChangeDirtyTex();
	}

	public static void LaunchNitroCar(int viewID)
	{
		Send("RPCLaunchNitro", PhotonTargets.Others, viewID);
	}

	[RPC]
	public void RPCLaunchNitro(int viewID)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		car.NitroNo = 1;
		car.LaunchNitro();
	}

	// A client's nitro, brake and turns are applied by the master, which owns the physics.
	public static void ClickNitroButton()
	{
		Send("RPCClickNitro", PhotonTargets.MasterClient, GameManager.NetworkNumber);
	}

	[RPC]
	public void RPCClickNitro(int networkNumber)
	{
		Car car = CarOfSide(networkNumber);
		if (car != null) car.LaunchNitro();
	}

	public static void ClickBrakeCarClient()
	{
		Send("RPCBrake", PhotonTargets.MasterClient, GameManager.NetworkNumber);
	}

	[RPC]
	public void RPCBrake(int networkNumber)
	{
		Car car = CarOfSide(networkNumber);
		if (car != null) car.IsBrake = true;
	}

	public static void Turn(int direction)
	{
		Send("RPCTurn", PhotonTargets.MasterClient, GameManager.NetworkNumber, direction);
	}

	[RPC]
	public void RPCTurn(int networkNumber, int direction)
	{
		Car car = CarOfSide(networkNumber);
		if (car == null) return;
		if (direction < 0) car.TurnLeft(1f); else car.TurnRight(1f);
	}

	// The owner's stun or freeze is over: the other copies drop theirs.
	public static void RetakeControl(int viewID)
	{
		Send("RPCRetakeControl", PhotonTargets.Others, viewID);
	}

	[RPC]
	public void RPCRetakeControl(int viewID)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		for (int i = car.ailmentList.Count - 1; i >= 0; i--)
			if (car.ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun || car.ailmentList[i].ailmentNumber == 4)
				car.RemoveAilment(car.ailmentList[i]);
	}

	public static void HammerStoneCar(bool isHammerDown, int viewID)
	{
		Send("RPCHammerStone", PhotonTargets.Others, isHammerDown, viewID);
	}

	[RPC]
	public void RPCHammerStone(bool isHammerDown, int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null && isHammerDown) car.HammerDown(4f);
	}

	public static void HammerContainerCar(int viewID)
	{
		Send("RPCHammerContainer", PhotonTargets.Others, viewID);
	}

	[RPC]
	public void RPCHammerContainer(int viewID)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		Ailment stun = new Ailment((int)AilmentEnum.Stun);
		stun.EffectDuration = 3f;
		car.AddAilment(stun);
		car.HammerDown(4f);
	}

	// ---------------- Weapons ----------------

	public static void UseSkillCar(SkillForm skillForm, int ammoID, int viewID)
	{
		Send("RPCUseSkill", PhotonTargets.Others, (int)skillForm, ammoID, viewID);
	}

	[RPC]
	public void RPCUseSkill(int skillForm, int ammoID, int viewID)
	{
		Car car = FindCar(viewID);
		if (car != null) car.UseSkill(car.CurrentSkill, (SkillForm)skillForm, ammoID);
	}

	public static void dodgeSuccessCar(bool isLeft, int viewID, int ammoID)
	{
		Send("RPCDodgeSuccess", PhotonTargets.Others, isLeft, viewID, ammoID);
	}

	[RPC]
	public void RPCDodgeSuccess(bool isLeft, int viewID, int ammoID)
	{
		Car car = FindCar(viewID);
		if (car != null) car.OnDodgeSuccessMultiplay(isLeft, ammoID);
	}

	public static void dodgeFailCar(int viewID, int ammoID)
	{
		Send("RPCDodgeFail", PhotonTargets.Others, viewID, ammoID);
	}

	[RPC]
	public void RPCDodgeFail(int viewID, int ammoID)
	{
		Car car = FindCar(viewID);
		if (car != null) car.DodgeFailMultiplay(ammoID);
	}

	// A shot closes in on another player's car: that player's client shows the dodge prompt.
	public static void NotifyLaunchDodge(int ammoID, int targetViewID, int direction)
	{
		Send("RPCLaunchDodge", PhotonTargets.Others, ammoID, targetViewID, direction);
	}

	[RPC]
	public void RPCLaunchDodge(int ammoID, int targetViewID, int direction)
	{
		Car target = FindCar(targetViewID);
		BaseAmmunition ammo = GameModel.GetAmmoById(ammoID);
		if (target != null && target.IsMine() && ammo != null) ammo.LaunchDodgeForMultiplay(direction);
	}

	public static void Reflect(int ammoID, int viewID)
	{
		Send("RPCReflect", PhotonTargets.Others, ammoID, viewID);
	}

	[RPC]
	public void RPCReflect(int ammoID, int viewID)
	{
		Car car = FindCar(viewID);
		BaseAmmunition ammo = GameModel.GetAmmoById(ammoID);
		if (car != null && ammo != null) ammo.ReflectGeneral(car);
	}

	public static void OnHitEffectSkill(int viewID, int effect, int value, int ammoID)
	{
		Send("RPCHitEffect", PhotonTargets.Others, viewID, effect, value, ammoID);
	}

	[RPC]
	public void RPCHitEffect(int viewID, int effect, int value, int ammoID)
	{
		Car car = FindCar(viewID);
		if (car != null && effect == (int)TargetEffectSkill.HammerDown) car.HammerDown(value);
	}

	// A gadget's block on the owner's car, repeated on the other copies.
	public static void OnGlobalHitMultiplay(int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 0, false); }
	public static void OnAnythingHitMultiplay(int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 1, false); }
	public static void OnAssBackHitMultiplay(int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 2, false); }
	public static void OnRocketsHitMultiplay(int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 3, false); }
	public static void OnSnowBallHitMultiply(bool hasBlock, int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 4, hasBlock); }
	public static void OnSnowGlobalHitMultiplay(bool hasBlock, int viewID) { Send("RPCGadgetHit", PhotonTargets.Others, viewID, 5, hasBlock); }

	[RPC]
	public void RPCGadgetHit(int viewID, int hit, bool hasBlock)
	{
		Car car = FindCar(viewID);
		if (car == null) return;
		foreach (TankGadgetBase gadget in car.allTankGadgets)
		{
			switch (hit)
			{
			case 0: gadget.OnGlobalHitMultiplay(); break;
			case 1: gadget.OnAnythingHitMultiplay(); break;
			case 2: gadget.OnAssBackHitMultiplay(); break;
			case 3: gadget.OnRocketsHitMultiplay(); break;
			case 4: gadget.OnSnowBallHitMultiplay(hasBlock); break;
			case 5: gadget.OnSnowGlobalHitMultiplay(hasBlock); break;
			}
		}
	}

	public static void OnDropToModifierMultiplay(int ammoID, int viewID)
	{
		Send("RPCDropToModifier", PhotonTargets.Others, ammoID, viewID);
	}

	[RPC]
	public void RPCDropToModifier(int ammoID, int viewID)
	{
		Car car = FindCar(viewID);
		BaseAmmunition ammo = GameModel.GetAmmoById(ammoID);
		if (ammo != null) EffectManager.HideImmediately(ammo.gameObject);
		if (car != null) car.GainItem(ModifierBoxType.random, null);
	}

	// ---------------- Boxes ----------------

	// code is a SkillForm, ModifierBoxType.nitro or .gun, 7 (trap rocket) or 8 (reserve control).
	public static void ModifierCollision(int viewID, int code, int boxIndex)
	{
		Send("RPCModifierCollision", PhotonTargets.Others, viewID, code, boxIndex);
	}

	[RPC]
	public void RPCModifierCollision(int viewID, int code, int boxIndex)
	{
		Car car = FindCar(viewID);
		GameObject box = boxIndex >= 0 ? TrackManager.GetBoxGameObject(boxIndex) : null;
		if (car == null) return;
		if (code == 7)
		{
			if (box != null) box.GetComponentInChildren<ModifierBox>().TrapingRocket(car.carTransform, car);
		}
		else if (code == 8)
		{
			Ailment reserveControl = new Ailment(8);
			reserveControl.EffectDuration = 4;
			car.AddAilment(reserveControl);
		}
		else if (code == (int)ModifierBoxType.nitro || code == (int)ModifierBoxType.gun
			|| code == (int)SkillForm.Homing || code == (int)SkillForm.Drop || code == (int)SkillForm.Global)
		{
			car.GainItem((ModifierBoxType)code, null);
		}
		else
		{
			car.RandomizeSkillForm((SkillForm)code);
		}
		if (box != null) TrackManager.HideBox(box);
	}

	public static void ShowModifierBoxOnClient(int boxIndex, int boxType)
	{
		Send("RPCShowBox", PhotonTargets.Others, boxIndex, boxType);
	}

	[RPC]
	public void RPCShowBox(int boxIndex, int boxType)
	{
		TrackManager.staticScript.ShowBox(boxIndex, (ModifierBoxType)boxType);
	}
}
