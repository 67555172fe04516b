/*
 * Holds the shared state of one race or deathmatch scene and drives it from spawn to results.
 * Static properties route reads and writes through the single instance set in Awake, so other
 * scripts can use them only after that Awake has run. Start and the On... entry points place
 * tanks, run the countdown and call StartRace. Cars then register through the Add/Remove methods,
 * each of which rebuilds AllCars and, once the game has started, re-sorts RankCars. Each frame the
 * master or offline instance advances MatchTime and checks end conditions, filling ResultCar in
 * finishing order before rewards and statistics are written, while gameplay hooks forward to the
 * running event and daily missions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class GameModel : MonoBehaviour {

	/// <summary>
	/// Scale for the ModifierMaxSpeed shift applied in UpdateRankCars, which is maxSpeedBoostCheat
	/// * StarCurrentMap / 3, e.g. 1 * 3 / 3 = 1 at star level 3, or about 0.67 at level 2.
	/// </summary>
	const int maxSpeedBoostCheat = 1;
	/// <summary>
	/// Every static accessor here dereferences staticScript, so those without a null check throw if
	/// used before Awake has assigned it.
	/// </summary>
	public static GameModel StaticScript { get { return staticScript;} set {staticScript = value;} }
	public static NetworkControllerManager NetworkManager { get { return staticScript.networkControllerManager;} set {staticScript.networkControllerManager = value;} }
	public static Transform CameraObj { get { return staticScript.cameraObj;} set {staticScript.cameraObj = value;} }
	public static GAME_MODE CurrentGameMode { get { return staticScript._currentGameMode;} set {staticScript._currentGameMode = value;} }
	/// <summary>
	/// Assigning the player car at once rebuilds AllCars, and the ranking too once the game has
	/// started, through FillAllCars.
	/// </summary>
	public static Car PlayerCar { get { return staticScript._playerCar;} set { staticScript._playerCar = value;staticScript.FillAllCars();} }
	/// <summary>
	/// Assigning a new list sorts it in place by networkNumber through SortAllCar; FillAllCars
	/// relies on this after dropping duplicates.
	/// </summary>
	public static List<Car> AllCars { get { return staticScript._allCars;} set { staticScript._allCars = value; SortAllCar(); } }
	public static List<Car> LivingAICars { get{ return staticScript._livingAICars;} }
	public static List<Car> LivingNetworkCars { get{ return staticScript._livingNetworkCars;} }
	public static List<CarCloneInfo> CloneCars { get{ return staticScript._cloneCars;} set { staticScript._cloneCars = value; } }
	public static List<Transform> TreePostList { get{ return staticScript._treePostList;} set { staticScript._treePostList = value; } }
	public static List<BaseAmmunition> NetworkAmmunition { get{ return staticScript._networkAmmunition;} set { staticScript._networkAmmunition = value; } }
	public static int LastestAmmoID { get { return staticScript._lastestAmmoID;} set{staticScript._lastestAmmoID = value;}}
	public static List<Car> RankCars { get { return staticScript._rankCars;} set { staticScript._rankCars = value;} }
	public static List<Car> DeadCars { get { return staticScript._deadCars;} set { staticScript._deadCars = value;} }
	public static int LapNo { get{ return staticScript.lapNo;} set { staticScript.lapNo = value; } }
	public static List<Car> ResultCar { get{ return staticScript.resultList;} set { staticScript.resultList = value;} }
	public static float MatchTime { get{ return staticScript.matchTime;} set { staticScript.matchTime = value; } }
	public static float DeathmatchDuration { get{ return staticScript.deathmatchDuration;} set { staticScript.deathmatchDuration = value; } }
	/// <summary>
	/// Reads false and ignores writes when no instance exists.
	/// </summary>
	public static bool AllCarDied { 
		get { 
			if(staticScript != null) {
				return staticScript.allCarDied;
			} else {
				return false;
			}
		} 
		set {
			if(staticScript != null) {
				staticScript.allCarDied = value; 
			}
		}
	}
	/// <summary>
	/// The getter tolerates a missing instance but the setter does not; together with AllCarDied
	/// this flag decides IsEndMatch.
	/// </summary>
	public static bool HadEndMatch { 
		get { 
			if (staticScript == null) {
				return false;
			}
			return staticScript._hadEndMatch;
		} 
		set { 
			staticScript._hadEndMatch = value;
			if(staticScript._hadEndMatch) {
				Debug.Log("Match end");
			}
		}
	}
	public static bool IsGrandPrix { get{ return staticScript._isGrandPrix;} set { staticScript._isGrandPrix = value;} }
	public static bool IsGrandPrixPlatium { get{ return staticScript._isGrandPrixPlatium;} set { staticScript._isGrandPrixPlatium = value;} }
	public static bool IsInGameTutorial { get{ return staticScript._isInGameTutorial;} set { staticScript._isInGameTutorial = value;} }
	/// <summary>
	/// Always true in race-test mode; otherwise false when no instance exists, else the stored
	/// flag.
	/// </summary>
	public static bool IsGameStarted { 
		get{ 
			if (GameManager.IsInRaceTest) {
				return true;
			}
			if (staticScript == null) {
				return false;
			}
			return staticScript._isGameStarted;
		} 
		set { 
			staticScript._isGameStarted = value;
		}
	}
	public static bool IsGameAwarded { 
		get { 
			if (staticScript == null) {
				return false;
			}
			return staticScript._isGameAwarded;
		} 
		set { 
			staticScript._isGameAwarded = value;
		}
	}
	public static int StarCurrentMap { get{ return staticScript._starCurrentMap;} set { staticScript._starCurrentMap = value; } }
	/// <summary>
	/// Set once in Awake; true when the stored count of top-three deathmatch finishes is at least
	/// 3.
	/// </summary>
	public static bool RandomTrapPlenty { get{ return staticScript.couldRandomTrap;} }

	public static bool isWinGranPrix = true;
	/// <summary>
	/// Receives the RankCars indexes whose occupant changed; after a full rebuild every index from
	/// 0 to Count-1 is sent.
	/// </summary>
	public static System.Action<List<int>> OnRankChange;
	public static System.Action OnDeathmatchStart;
	/// <summary>
	/// Raised once per car, the first time OnCarDie records it in DeadCars.
	/// </summary>
	public static System.Action<Car> OnCarDieEvent;

	
	/// <summary>
	/// The single live instance; Awake overwrites it, so a later GameModel replaces the earlier one
	/// for all static access.
	/// </summary>
	static GameModel staticScript;

	public Transform cameraObj;
	PhotonView _networkView;
	NetworkControllerManager networkControllerManager;

	Car _playerCar;
	int _lastestAmmoID = 0;

	float matchTime = 0;

	bool allCarDied = false;
	bool _hadEndMatch = false;

	GAME_MODE _currentGameMode = GAME_MODE.RACE;
	bool _isGrandPrix, _isGrandPrixPlatium, _isInGameTutorial;
	bool _isGameStarted;
	bool _isGameAwarded;

	int _starCurrentMap;

	/// <summary>
	/// Start-point indexes not yet used this match; Start fills it with 0..StartPoints.Length-1 and
	/// deathmatch placement removes each pick, so no two tanks share a spawn.
	/// </summary>
	List<int> avaiableStartPointIndexes = new List<int>();
	
	List<Car> _allCars = new List<Car>();
	
	List<Car> _livingAICars = new List<Car>();
	List<Car> _livingNetworkCars = new List<Car>();
	List<CarCloneInfo> _cloneCars = new List<CarCloneInfo>();
	List<Transform> _treePostList = new List<Transform>();
	List<BaseAmmunition> _networkAmmunition = new List<BaseAmmunition>();

	List<Car> _rankCars = new List<Car>();
	List<Car> _deadCars = new List<Car>();

	/// <summary>
	/// Lap count per map, indexed by GameManager.CurrentMapID in LaunchCounting, e.g. map 1 runs 4
	/// laps; only race mode reads it, and IDs outside 0–5 would throw.
	/// </summary>
	int[] lapNosByMap = new int[] {3, 4, 4, 3, 3, 3};
	int lapNo = 3;

	List<Car> resultList = new List<Car>();
	/// <summary>
	/// 390 seconds (6 minutes 30); the room is hidden from listings 30 seconds before this.
	/// </summary>
	float deathmatchDuration = 6f * 60f + 30f;
	/// <summary>
	/// Guards RewardForMatch so gold is paid at most once per GameModel instance.
	/// </summary>
	bool hasRewarded = false;
	bool couldRandomTrap = false;
	
	#region Init
	/// <summary>
	/// Runs before any Start, so it registers this instance as staticScript and derives the mode
	/// flags that Start, PlaceTanks and CreateTank later read.
	/// </summary>
	void Awake () {
		couldRandomTrap = PlayerPrefs.GetInt("NumberInTopRanking") >= 3;
		staticScript = this;
		GamePresentation.WasEndGame = false;
		// The star level doubles as the difficulty that scales enemy upgrade picks and the speed
		// shift in UpdateRankCars.
		_starCurrentMap = GameManager.Difficulty;
		if (GameManager.IsDeathMap) {
			CurrentGameMode = GAME_MODE.DEATHMATCH;
		}
		// Each manager's flag is read only when that manager exists; otherwise the mode is
		// switched off.
		if(InGameTutorialManager.staticScript != null) {
			IsInGameTutorial = InGameTutorialManager.IsInGameTutorial;
		} else {
			IsInGameTutorial = false;
		}
		if(GrandPrixManager.staticScript != null) {
			IsGrandPrix = GrandPrixManager.IsGrandPrix;
		} else {
			IsGrandPrix = false;
		}
		_networkView = GetComponentInChildren<PhotonView> ();	
		// Ammo IDs start in a block per network slot, e.g. slot 0 starts at 10000 and slot 2 at
		// 30000, so IDs from different slots begin 10000 apart.
		_lastestAmmoID = (GameManager.NetworkNumber + 1) * 10000;
	}
	
	/// <summary>
	/// Coroutine that waits for the network before spawning. In race mode the master or an offline
	/// game waits until all clients report connected, then places tanks; a non-master client waits
	/// for Photon's message queue to run and then tells NetworkControllerManager the model exists.
	/// In deathmatch, multiplayer hands off to matchmaking and single player spawns at once.
	/// </summary>
	IEnumerator Start () {
		// Must be filled before PlaceTanks, which draws deathmatch spawns from this list.
		for (int i = 0; i < TrackManager.StartPoints.Length; i++) {
			staticScript.avaiableStartPointIndexes.Add(i);
		}
		MatchTime = 0f;

		// Falls back to the object tagged MainCamera when none was assigned in the scene.
		if(!cameraObj) {
			cameraObj = GameObject.FindGameObjectWithTag("MainCamera").transform;		
		}
		if(CurrentGameMode == GAME_MODE.RACE) {
			if (PhotonNetwork.isMasterClient || !PhotonNetwork.connected) {
				// In debug mode no tanks are placed here.
				if (!GameManager.IsDebugMode) {
					while(!GameManager.IsAllClientsConnected) {
						yield return new WaitForEndOfFrame();
					}
					if(!_isInGameTutorial) {
						PlaceTanks();
					} else {
						PlaceTanksTutorial();
					}
					yield return new WaitForEndOfFrame();
				}
			}
			
			yield return new WaitForEndOfFrame();
			if(PhotonNetwork.isNonMasterClientInRoom) {
				while(!PhotonNetwork.isMessageQueueRunning) {
					yield return new WaitForEndOfFrame();
				}
				NetworkControllerManager.CreatedGameModel();
			}		
		} else if(_currentGameMode == GAME_MODE.DEATHMATCH) {
			if(GameManager.IsMultiplay) {
				NetworkControllerManager.StartMatching(0);
			} else {
				PlaceTanks();
			}
		}
	}

	/// <summary>
	/// Marks the game as started and not yet awarded, starts every engine, fires OnDeathmatchStart
	/// in deathmatch and rebuilds AllCars; because IsGameStarted is now true, that rebuild also
	/// produces the first ranking. PlayerCar must already be set, as StartEngine is called on it
	/// unchecked.
	/// </summary>
	public static void StartRace () {
		Logs.LogStartRacing();
		Debug.Log("StartRace");
		IsGameAwarded = false;
		IsGameStarted = true;
		PlayerCar.StartEngine ();
		
		for (int i = 0; i < LivingNetworkCars.Count; ++i) {
			LivingNetworkCars [i].StartEngine ();
		}
		for (int i = 0; i < LivingAICars.Count; ++i) {
			LivingAICars [i].StartEngine ();
		}
		
		if (CurrentGameMode == GAME_MODE.DEATHMATCH && OnDeathmatchStart != null) {
			OnDeathmatchStart();
		}
		staticScript.FillAllCars ();
	}

	/// <summary>
	/// Rebuilds AllCars as the player (only while alive and not dying), then living network cars,
	/// living AI cars and dead cars. More than 5 entries triggers logging of each list and removal
	/// of duplicate references; in multiplayer the manager gets the list, and once the game has
	/// started ranks are recomputed.
	/// </summary>
	void FillAllCars() {
		AllCars.Clear();
		if (PlayerCar != null && !PlayerCar.IsDied && !PlayerCar.IsDying) {
			AllCars.Add(PlayerCar);
		}
		
		AllCars.AddRange (LivingNetworkCars);
		AllCars.AddRange (LivingAICars);
		AllCars.AddRange (DeadCars);
		if (AllCars.Count > 5) {
			for (int i = 0; i < LivingNetworkCars.Count; ++i) {
				Debug.Log (LivingNetworkCars [i] + " " + LivingNetworkCars [i].name + " " + LivingNetworkCars [i].ownerSide);

			}
			for (int i = 0; i < LivingAICars.Count; ++i) {
				Debug.Log (LivingAICars [i].name + " " + LivingAICars [i].ownerSide);
			}
			for (int i = 0; i < DeadCars.Count; ++i) {
				Debug.Log (DeadCars [i].name + " " + DeadCars [i].ownerSide);
			}
			AllCars = new List<Car>(AllCars.Distinct ());
		}

		if (GameManager.IsMultiplay) {
			// The manager receives the same list instance, so later Clear and AddRange rebuilds
			// show there too, until the duplicate-removal path assigns a new list.
			NetworkControllerManager.AllCarScripts = AllCars;
		}

		if(IsGameStarted) {
			UpdateRankCars();
		}
	}
	
	/// <summary>
	/// Spawns two tanks for the tutorial: side 0 as tank type 3 at start point 2 and side 1 as tank
	/// type 1 at start point 0, both at upgrade 0.
	/// </summary>
	void PlaceTanksTutorial() {
		Vector3 startTankPos = TrackManager.StartPoints[2].position;
		Vector3 startTankForward = TrackManager.StartPoints[2].forward;
		
		Vector3 startTutorialPos = TrackManager.StartPoints[0].position;
		Vector3 startTutorialForward = TrackManager.StartPoints[0].forward;
		
		CreateTank(0, 3, 0, startTankPos, startTankForward);
		CreateTank(1, 1, 0, startTutorialPos, startTutorialForward);
	}
	
	/// <summary>
	/// Spawns or repositions all NumberOfCarPerMatch tanks. Tank types default to a random list,
	/// replaced by the grand prix lists or, in a multiplayer race, by the network lists. Each slot
	/// i gets a previous place that picks start point place-1; deathmatch instead takes a random
	/// unused start point.
	/// </summary>
	void PlaceTanks() {
		// Tagged cars already in the scene are indexed by their controller's ownerSide, so slot i
		// reuses side i's car instead of creating one.
		GameObject[] existingCars = new GameObject[GameManager.NumberOfCarPerMatch];
		GameObject[] carObjs = GameObject.FindGameObjectsWithTag("Car");
		for (int i = 0; i < Mathf.Min(carObjs.Length, GameManager.NumberOfCarPerMatch); i++) {
			Debug.Log(carObjs[i].name + " " + carObjs[i].transform.position);
			int order = carObjs[i].GetComponent<Car>().carController.ownerSide;
			existingCars[order] = carObjs[i];
		}

		int[] upgradeList;
		int[] tankTypeList = GetRandomTankTypeList(out upgradeList);
		if (IsGrandPrix) {
			tankTypeList = GrandPrixManager.TankTypeList;
			upgradeList = GrandPrixManager.UpgradeList;
		}
		
		if (GameManager.IsMultiplay && CurrentGameMode != GAME_MODE.DEATHMATCH) {
			tankTypeList = NetworkControllerManager.TankTypeList;
			upgradeList = NetworkControllerManager.UpgradeList;
		}
		
		// Pool of grid places 1–5, drawn without replacement outside grand prix.
		List<int> lastRankList = new List<int>();
		lastRankList.Add(1);
		lastRankList.Add(2);
		lastRankList.Add(3);
		lastRankList.Add(4);
		lastRankList.Add(5);
		
		for(int i = 0; i < GameManager.NumberOfCarPerMatch; i++) {
			int lastRank = i + 1;
			if (IsGrandPrix) {
				lastRank = GrandPrixManager.LastRanks[i];
			} else {
				int index = UnityEngine.Random.Range(0, lastRankList.Count);
				// Slot 0 always takes pool index 2, which is place 3 from the full pool, so the
				// player starts at start point 2; later slots draw randomly from what remains.
				if (i == 0) index = 2;
				lastRank = lastRankList[index];
				lastRankList.RemoveAt(index);
			}
			
			// Places outside 1–5 are logged but not corrected.
			if (lastRank <= 0 || lastRank >= 6) {
				Debug.LogError("Wrong last track rank: " + lastRank);
			}
			Vector3 startTankPos = TrackManager.StartPoints[lastRank - 1].position;
			Vector3 startTankForward = TrackManager.StartPoints[lastRank - 1].forward;
			// In deathmatch the grid position is discarded for a random start point removed from
			// avaiableStartPointIndexes.
			if(CurrentGameMode == GAME_MODE.DEATHMATCH) {
				int randomIndex = UnityEngine.Random.Range(0, avaiableStartPointIndexes.Count);
				int spawnIndex = avaiableStartPointIndexes[randomIndex];
				avaiableStartPointIndexes.RemoveAt(randomIndex);
				startTankPos = TrackManager.StartPoints[spawnIndex].position;
				startTankForward = TrackManager.StartPoints[spawnIndex].forward;
			}
			
			// Offline, missing sides are created locally and existing ones moved; in multiplayer
			// only network number 0 creates tanks, through the network manager, and other clients
			// create none here.
			if (!GameManager.IsMultiplay) {
				if (!existingCars[i]) {
					int tankType = tankTypeList[i];
					CreateTank(i, tankType, upgradeList[i], startTankPos, startTankForward);
				} else {
					existingCars[i].transform.position = startTankPos;
					existingCars[i].transform.forward = startTankForward;
				}
			}
			else if(GameManager.NetworkNumber == 0){	
				int tankType = tankTypeList[i];
				Debug.Log("NetworkControllerManager.NetworkCreateTank " + i);
				NetworkControllerManager.NetworkCreateTank(i, tankType, upgradeList[i], startTankPos, startTankForward);
			}
		}
	}

	/// <summary>
	/// Requests a network tank for every side 0–4 not held by any car in AllCars, using a fresh
	/// random type list indexed by side and spawning all of them at the one spawn point
	/// TrackManager picks as furthest from the living AI and network cars.
	/// </summary>
	public static void FillInTanks() {
		List<int> newCarSideList = new List<int>();
		for (int i = 0; i < 5; i++) {
			newCarSideList.Add(i);
		}
		for (int i = 0; i < AllCars.Count; i ++) {
			if (newCarSideList.Contains(AllCars[i].ownerSide)) {
				newCarSideList.Remove(AllCars[i].ownerSide);
			}
		}
		// Index 0 of this list is the local player's selection, so a missing side 0 would get that
		// tank.
		int[] upgradeList;
		int[] tankTypeList = staticScript.GetRandomTankTypeList(out upgradeList);

		List<Car> _otherCars = new List<Car>(LivingAICars);
		_otherCars.AddRange(LivingNetworkCars);
		Transform furthestSpawnPoint = TrackManager.GetFurthestSpawnPoint(_otherCars);

		foreach (int side in newCarSideList) {
			int tankType = tankTypeList[side];
			NetworkControllerManager.NetworkCreateTank(side, tankType, upgradeList[side], furthestSpawnPoint.position, furthestSpawnPoint.forward);
		}
	}

	/// <summary>
	/// Deathmatch entry point; the same as CreateTank with no saved state.
	/// </summary>
	public static void CreateTankDeathmath(int side, int tankNumber, int tankUpgrade, Vector3 startTankPos, Vector3 startTankForward) {
		CreateTank(side, tankNumber, tankUpgrade, startTankPos, startTankForward);
	}
	
	public static void CreateTank(int side, int tankNumber, int tankUpgrade, Vector3 startTankPos, Vector3 startTankForward) {
		CreateTank(side, tankNumber, tankUpgrade, startTankPos, startTankForward, null);
	}	
	
	/// <summary>
	/// Spawns the tank for a side only on the client responsible for it: its own side, bots (any
	/// side offline, or sides at or above NumberOfPlayers on the master), sides whose player
	/// disconnected (on the master), or any side in the tutorial scene. Other clients do nothing
	/// here.
	/// </summary>
	public static void CreateTank(int side, int tankNumber, int tankUpgrade, Vector3 startTankPos, Vector3 startTankForward, CarCloneInfo oldInfo) {
		// && binds tighter than ||, so this reads (master and bot side) or offline.
		bool isBot = PhotonNetwork.isMasterClient && side >= GameManager.NumberOfPlayers || !GameManager.IsMultiplay;
		bool replaceDisconnectedCar = PhotonNetwork.isMasterClient && staticScript.IsSideDisconnected(side);
		//-------------SPAWN TANK from BASE
		if (side == GameManager.NetworkNumber || isBot || replaceDisconnectedCar || GameManager.IsInTutorialScene()) {
			GameObject tankObj = null;
			if (!PhotonNetwork.connected) {
				// The prefab path is tankPrefabPath + "Tank" + two-digit type + two-digit upgrade,
				// e.g. type 3 upgrade 1 gives ...Tank0301; offline it loads from Resources, online
				// Photon instantiates it in group 0.
				tankObj = (GameObject)Instantiate(Resources.Load(string.Format("{0}Tank{1:00}{2:00}", Common.tankPrefabPath, tankNumber, tankUpgrade)), startTankPos, Quaternion.LookRotation(startTankForward));
			} else {
				Debug.Log("Create tank " + side + " " + string.Format("{0}Tank{1:00}{2:00}",Common.tankPrefabPath, tankNumber, tankUpgrade));
				tankObj = PhotonNetwork.Instantiate (string.Format("{0}Tank{1:00}{2:00}",Common.tankPrefabPath, tankNumber, tankUpgrade), startTankPos, Quaternion.LookRotation(startTankForward), 0);
			}
			Car carScript = tankObj.GetComponent<Car> ();
			carScript.carType = Common.GetTankName(tankNumber, tankUpgrade);
			// Human sides still connected get a PlayerController, reused if the prefab already has
			// one; any side other than this client's is marked as a network player.
			if (side < GameManager.NumberOfPlayers && !staticScript.IsSideDisconnected(side)) {
				carScript.carController = tankObj.GetComponentInChildren<PlayerController> ();
				if (carScript.carController == null) {
					carScript.carController = tankObj.AddComponent<PlayerController>();
				}
				carScript.carController.ownerSide = side;
				if (carScript.carController.ownerSide != GameManager.NetworkNumber) {
					carScript.isNetworkPlayer = true;
				}
			} else {
				// Remaining sides get the AI controller matching the mode; this client's own side
				// gets no new controller here.
				if (side != GameManager.NetworkNumber) {
					if (CurrentGameMode == GAME_MODE.RACE) {
						carScript.carController = tankObj.AddComponent<AIController> ();
					} else if (CurrentGameMode == GAME_MODE.DEATHMATCH) {
						carScript.carController = tankObj.AddComponent<DeadmatchAIController> ();
					}
					carScript.carController.ownerSide = side;
				}
			}
			carScript.SetOwnerSide (side);
			// oldInfo restores health, pose, next important checkpoint and lap after the spawn
			// pose has been set.
			if (oldInfo != null) {
				carScript.CurrentHealth = oldInfo.currentHealth;
				carScript.carTransform.position = oldInfo.position;
				carScript.carTransform.forward = oldInfo.forward;
				carScript.nextImportantCheckPoint = TrackManager.GetImportantCheckPointByIndex(oldInfo.nextImportantCheckPointIndex);
				carScript.Lap = oldInfo.lapNo;
			}
			// Offline the PhotonView is disabled so the tank does not try to sync.
			if (!PhotonNetwork.connected) {
				tankObj.GetComponent<PhotonView>().enabled = false;
			}
			// SetActive runs last, after controller, side and restored state are in place.
			carScript.SetActive();
		}
	}

	/// <summary>
	/// Builds parallel type and upgrade arrays of length NumberOfCarPerMatch: slot 0 is the
	/// player's selection (index + 1), and each other slot draws a type without replacement from
	/// 1–5 minus the player's type. When the current event requires a transformer enemy, types 1
	/// and 2 are removed and a second 5 added, so with 5 cars the four enemies are exactly 3, 4, 5
	/// and 5 and the player's type is not excluded.
	/// </summary>
	int[] GetRandomTankTypeList(out int[] tankUpgradeList) {
		int[] tankTypeList = new int[GameManager.NumberOfCarPerMatch];
		tankUpgradeList = new int[GameManager.NumberOfCarPerMatch];
		tankTypeList[0] = ShowRoomManager.selectedTankIndex + 1;
		tankUpgradeList[0] = ShowRoomManager.selectedTankUpgradeNumber;
		List<int> availableTankTypeList = new List<int>();
		availableTankTypeList.Add(1);
		availableTankTypeList.Add(2);
		availableTankTypeList.Add(3);
		availableTankTypeList.Add(4);
		availableTankTypeList.Add(5);
		if (EventManager.IsPlayingInEvent && EventManager.CurrentEvent.requireTransformerAsEnemy) {
			availableTankTypeList.Remove(1);
			availableTankTypeList.Remove(2);
			availableTankTypeList.Add(5);
		} else {
			availableTankTypeList.Remove(ShowRoomManager.selectedTankIndex + 1);
		}
		bool hasTransformer = false;
		for (int i = 1; i < tankTypeList.Length; i++) {
			int index = UnityEngine.Random.Range(0, availableTankTypeList.Count);
			tankTypeList[i] = availableTankTypeList[index];
			// In that event the first type-5 enemy gets upgrade 4 and the next gets 3; every other
			// enemy's upgrade comes from integer Random.Range, which excludes the max, e.g. min 1
			// and max 4 yield 1–3.
			if (tankTypeList[i] == 5 && EventManager.IsPlayingInEvent && EventManager.CurrentEvent.requireTransformerAsEnemy) {
				if (!hasTransformer) {
					hasTransformer = true;
					tankUpgradeList[i] = 4;
				} else {
					tankUpgradeList[i] = 3;
				}
			} else {
				tankUpgradeList[i] = UnityEngine.Random.Range (Common.MinUpgradeNumber (tankTypeList[i], _starCurrentMap), Common.MaxUpgradeNumber (tankTypeList[i], _starCurrentMap));
			}
			availableTankTypeList.RemoveAt(index);
		}
		return tankTypeList;
	}
	#endregion

	#region Common Functions

	#region AddRemoveCar
	/// <summary>
	/// Registers a car controlled from another client. A living network entry with the same
	/// ownerSide, or a destroyed entry that compares equal to null, is found first and removed from
	/// both living lists; when the find returns null the removals sweep out null entries instead.
	/// The car is then taken off DeadCars, appended, announced to every car in AllCars, and AllCars
	/// is rebuilt.
	/// </summary>
	public static void AddNetworkCar(Car carScript) {
		if (carScript != null) {
			Debug.Log("AddNetworkCar " + carScript.ownerSide + " " + carScript.name);
			Car ai = LivingNetworkCars.Find(obj => {
				if (obj == null) {
					return true;
				}
				return obj.ownerSide == carScript.ownerSide;
			});
			RemoveNetworkCar(ai);
			RemoveAICar(ai);
		} else {
			Debug.LogError("Add a null network car");
		}
		staticScript._deadCars.Remove(carScript);
		staticScript._livingNetworkCars.Add(carScript);
		for (int i = 0; i < AllCars.Count; i++) {
			AllCars[i].OnNetworkCarAdded(carScript);
		}
		staticScript.FillAllCars();
	}
	/// <summary>
	/// With a car, removes that reference; with null, sweeps backwards deleting entries that
	/// compare equal to null, which covers destroyed objects. Either way AllCars is rebuilt.
	/// </summary>
	public static void RemoveNetworkCar(Car carScript) {
		if (carScript != null) {
			Debug.Log("RemoveNetworkCar " + carScript.ownerSide + " " + carScript.name);
			staticScript._livingNetworkCars.Remove(carScript);
		} else {
			Debug.Log("RemoveNullNetworkCars");
			for (int i = staticScript._livingNetworkCars.Count -1; i >= 0; i--) {
				if (staticScript._livingNetworkCars[i] == null) {
					staticScript._livingNetworkCars.RemoveAt(i);
				}
			}
		}
		staticScript.FillAllCars ();
	}
	/// <summary>
	/// Revives the car from DeadCars if it is there, appends it to the living AI list and rebuilds
	/// AllCars.
	/// </summary>
	public static void AddAICar(Car carScript) {
		staticScript._deadCars.Remove(carScript);
		staticScript._livingAICars.Add(carScript);
		staticScript.FillAllCars ();
	}
	/// <summary>
	/// Mirrors RemoveNetworkCar for the AI list, including the null sweep.
	/// </summary>
	public static void RemoveAICar(Car carScript) {
		if (carScript != null) {
			staticScript._livingAICars.Remove(carScript);
		} else {
			for (int i = staticScript._livingAICars.Count -1; i >= 0; i--) {
				if (staticScript._livingAICars[i] == null) {
					staticScript._livingAICars.RemoveAt(i);
				}
			}
		}
		staticScript.FillAllCars ();
	}

	#endregion AddRemoveCar

	#region Realize Clone Car
	/// <summary>
	/// Snapshots a car's identity into a CarCloneInfo, links it to the car through cloneCar, and
	/// stores it in CloneCars, replacing any entry with the same networkNumber so each network
	/// number has at most one clone. This method does not write the pose, health, lap or checkpoint
	/// fields that RealizeSingleCloneCar reads.
	/// </summary>
	public static void CopyTank(Car sourceTank) {
		CarCloneInfo cloneInfo = new CarCloneInfo ();
		sourceTank.cloneCar = cloneInfo;
		cloneInfo.ownerSide = sourceTank.ownerSide;
		cloneInfo.carNumber = sourceTank.carNumber;
		cloneInfo.carUpgrade = sourceTank.carUpgrade;
		cloneInfo.networkNumber = sourceTank.networkNumber;
		cloneInfo.carName = sourceTank.DisplayDriverName;

		bool hasModify = false;
		for (int i = 0; i < CloneCars.Count; i++) {
			if (CloneCars [i].networkNumber == cloneInfo.networkNumber) {
				CloneCars [i] = cloneInfo;
				hasModify = true;
				break;
			}
		}
		if (!hasModify) {
			CloneCars.Add (cloneInfo);
		}
	}
	
	/// <summary>
	/// Walks CloneCars backwards so RemoveAt skips nothing; each clone whose side appears among
	/// disconnected cars is respawned and dropped from the list, while the rest stay for later
	/// calls.
	/// </summary>
	public static void RealizeCloneCars() {
		for (int i = CloneCars.Count -1; i >= 0; i--) {
			Debug.Log("Owener size: " + CloneCars[i].ownerSide);
			bool isDisconnected = staticScript.IsSideDisconnected(CloneCars[i].ownerSide);
			if (isDisconnected) {
				Debug.Log ("Realize Clone Car ");
				RealizeSingleCloneCar (CloneCars [i]);
				CloneCars.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// True when any car in the manager's disconnected list has this ownerSide.
	/// </summary>
	bool IsSideDisconnected(int side) {
		for (int i = 0; i < NetworkControllerManager.DisconnectCarScripts.Count; i++) {
			if (NetworkControllerManager.DisconnectCarScripts[i].ownerSide == side) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The medal count defaults to 0 for respawned clones.
	/// </summary>
	static void RealizeSingleCloneCar(CarCloneInfo cloneInfo) {
		RealizeSingleCloneCar (cloneInfo, 0);
	}
	
	/// <summary>
	/// Spawns at the clone's saved pose without oldInfo, then starts a coroutine that applies
	/// health, lap, checkpoint and name once the new car shows up in AllCars.
	/// </summary>
	static void RealizeSingleCloneCar(CarCloneInfo cloneInfo, int medalCount) {
		CreateTank (cloneInfo.ownerSide, cloneInfo.carNumber, cloneInfo.carUpgrade, cloneInfo.position, cloneInfo.forward);
		staticScript.StartCoroutine (staticScript.SetCarStatusForSide (cloneInfo.ownerSide, cloneInfo.currentHealth, cloneInfo.lapNo, cloneInfo.nextImportantCheckPointIndex, cloneInfo.carName, medalCount));
	}

	/// <summary>
	/// Polls every 0.1 s for at most 100 tries, about 10 seconds, because CreateTank does not
	/// itself put the car into AllCars. Every car with that side gets the values; after a success
	/// the loop waits once more and stops, and if none appears in time the values are dropped.
	/// </summary>
	IEnumerator SetCarStatusForSide(int ownerSide, float currentHealth, int lapNo, int importantCheckPointIndex, string carName, int medalCount) {
		bool success = false;
		int tryTime = 100;
		while (!success && tryTime > 0) {
			for (int i = 0; i < AllCars.Count; i++) {
				if(AllCars[i].ownerSide == ownerSide) {
					AllCars[i].CurrentHealth = currentHealth;
					AllCars[i].Lap = lapNo;
					AllCars[i].nextImportantCheckPoint = TrackManager.GetImportantCheckPointByIndex(importantCheckPointIndex);
					AllCars[i].SetDisplayName(carName, medalCount);
					AllCars[i].carName = carName;
					success = true;
				}
			}
			yield return new WaitForSeconds(0.1f);
			tryTime--;
		}
	}

	public static void ClearOldCloneCars() {
		CloneCars.Clear ();
	}
	
	/// <summary>
	/// Removes the clone record for a side and the living AI car standing in for it. The master
	/// unregisters and network-destroys that car; other clients only drop it from the network list.
	/// If no AI car has that side, both living lists are swept of null entries and an error is
	/// logged.
	/// </summary>
	public static void DeleteCloneCar(int side) {
		CloneCars.RemoveAll(obj => obj.ownerSide == side);
		Car carScript = null;
		for (int i = 0; i < LivingAICars.Count; i++) {
			if (LivingAICars[i].ownerSide == side) {
				carScript = LivingAICars[i];
				break;
			}
		}
		
		if (carScript != null) {
			if (PhotonNetwork.isMasterClient) {
				RemoveAICar(carScript);
				PhotonNetwork.Destroy(carScript.gameObject);
			} else {
				RemoveNetworkCar(carScript);
			}
		} else {
			RemoveAICar(carScript);
			RemoveNetworkCar(carScript);
			Debug.LogError("Can't find clone to remove " + side);
		}
		
	}
	#endregion Realize Clone Car
	/// <summary>
	/// Connected non-master clients only advance MatchTime while the match runs; end checks, grand
	/// prix ranks and deathmatch timing happen on the master or offline.
	/// </summary>
	void Update() {
		if(NetworkControllerManager.HaveConnected() && !PhotonNetwork.isMasterClient) {
			if (IsGameStarted && !IsEndMatch()) {
				MatchTime += Time.deltaTime;
			}
			return;
		}
		UpdateWhenIsMasterOrOffline ();
	}

	void UpdateWhenIsMasterOrOffline() {
		if (IsGameStarted) {
			if (!IsEndMatch()) {
				// True only on the frame that crosses a multiple of 10 seconds, e.g. 19.98 % 10 =
				// 9.98 > (19.98 + 0.03) % 10 = 0.01, so deathmatch time is pushed to clients about
				// every 10 seconds.
				if ((MatchTime % 10) > ((MatchTime + Time.deltaTime) % 10) && GameManager.IsDeathMap) {
					NetworkControllerManager.UpdateDeathmatchTime(MatchTime);
				}
				MatchTime += Time.deltaTime;
			} else {
				// After the end, grand prix places are written every frame as 1-based ranks
				// indexed by each car's controller ownerSide.
				if (IsGrandPrix) {
					for (int i = 0; i < RankCars.Count; i++) {
						GrandPrixManager.LastRanks[RankCars[i].carController.ownerSide] = i + 1;
					}
				}
				return;
			}
			if(CurrentGameMode == GAME_MODE.RACE) {
				CheckEndRaceMode();
			} else {
				// From 360 s the master hides the room from listings; after 390 s EndDeathmatch
				// runs once, since HadEndMatch then makes the branch above return early.
				if (MatchTime > DeathmatchDuration - 30 && PhotonNetwork.isMasterClient) {
					PhotonNetwork.room.visible = false;
				}
				if(MatchTime > DeathmatchDuration) {
					EndDeathmatch();
				}
			}
		}
	}

	/// <summary>
	/// Freezes RankCars into ResultCar, reports the player's 1-based rank (0 if the player is
	/// absent), marks the match ended, notifies the event and missions with the 0-based place, and
	/// on a connected master sends the results to clients.
	/// </summary>
	public static void EndDeathmatch() {
		ResultCar = new List<Car>(RankCars);
		int rank = ResultCar.IndexOf(PlayerCar) + 1;
		PHPHandler.UpdateScoreRanking(SystemInfo.deviceUniqueIdentifier, GameManager.ProfileID, rank);
		HadEndMatch = true;
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnFinishDeathmatch(ResultCar.IndexOf(PlayerCar));
		}

		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnFinishDeathmatch(ResultCar.IndexOf(PlayerCar));
		}
		if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
			NetworkControllerManager.EndMatchMultiplay(0, 1, ResultCar);
		}
		// Counts top-three finishes in PlayerPrefs; the third one resets the count to 0 and shows
		// the ranking popup, e.g. a stored 2 plus this finish gives 3.
		if (rank <= 3) {
			int topNumber = PlayerPrefs.GetInt ("NumberInTopRanking");
			topNumber += 1;
			if (topNumber >= 3) {
				PlayerPrefs.SetInt("NumberInTopRanking", 0);
				GameManager.ShowPopupRanking();
			} else {
				PlayerPrefs.SetInt("NumberInTopRanking", topNumber);
			}
		}
	}
	
	/// <summary>
	/// Checked each frame on the master or offline until the match ends; the first branch whose
	/// condition holds settles the results. In every branch dead cars are appended from the end of
	/// DeadCars backwards, so the car that died last takes the best remaining place, and a
	/// connected master then sends the outcome to clients.
	/// </summary>
	void CheckEndRaceMode() {
		// The player is alive and every other car is dead, e.g. 4 dead of 5: the player wins by
		// kill at the whole-second match time, and AllCarDied ends the match.
		if(DeadCars.Count == GameManager.NumberOfCarPerMatch - 1 && !DeadCars.Contains(PlayerCar)) {
			allCarDied = true;
			PlayerCar.FinishMatch ((int)MatchTime);
			for(int i = DeadCars.Count - 1; i >= 0; i--){
				AddResultCar(DeadCars[i]);
				OnFinish(DeadCars[i], ResultCar.IndexOf(DeadCars[i]), false);
			}
			OnFinish(PlayerCar, 0, true);
			if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay(AllCarDied? 1 : 0, HadEndMatch? 1 : 0, ResultCar);
			}
		} else if (ResultCar.Count + DeadCars.Count == GameManager.NumberOfCarPerMatch - 1 && !DeadCars.Contains(PlayerCar) && !ResultCar.Contains(PlayerCar)) {
			HadEndMatch = true;
			PlayerCar.FinishMatch (PlayerCar.GetPredictionFinishTime (MatchTime));
			for (int i = DeadCars.Count - 1; i >= 0; i--) {
				AddResultCar (DeadCars[i]);
				OnFinish(DeadCars[i], ResultCar.IndexOf(DeadCars[i]), false);
			}
			if (NetworkControllerManager.HaveConnected () && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay (AllCarDied ? 1 : 0, HadEndMatch ? 1 : 0, ResultCar);
			}
		} else if ((LivingAICars.Count + LivingNetworkCars.Count) == 1 && DeadCars.Contains(PlayerCar)) {
			for (int i = 0; i < LivingNetworkCars.Count; i++) {
				LivingNetworkCars[i].FinishMatchAI ((int)MatchTime);
			}
			for (int i = 0; i < RankCars.Count; i++) {
				if(!RankCars[i].IsDied && !RankCars[i].IsDying && !RankCars[i].IsDisconnected && !ResultCar.Contains(RankCars[i])) {
					Debug.Log("Add car " + RankCars[i].DisplayDriverName + " as rank car");
					AddResultCar(RankCars[i]);
					int rank = ResultCar.IndexOf(RankCars[i]);
					OnFinish(RankCars[i], rank
					         , (rank == 0)? true : false);
				}
			}
			for (int i = DeadCars.Count - 1; i >= 0; i--) {
				if (!ResultCar.Contains(DeadCars[i])) {
					AddResultCar(DeadCars [i]);
					OnFinish(DeadCars[i], ResultCar.IndexOf(DeadCars[i]), false);
				}
			}
			HadEndMatch = true;
			if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay (AllCarDied? 1 : 0, HadEndMatch? 1 : 0, ResultCar);
			}
		} else if ((LivingAICars.Count + LivingNetworkCars.Count) == 0 && DeadCars.Contains(PlayerCar)) {
			for(int i = DeadCars.Count - 1; i >= 0; i--){
				AddResultCar(DeadCars[i]);
				OnFinish(DeadCars[i], ResultCar.IndexOf(DeadCars[i]), false);
			}
			HadEndMatch = true;
			if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay (AllCarDied? 1 : 0, HadEndMatch? 1 : 0, ResultCar);
			}	
		} else if (ResultCar.Count + DeadCars.Count == GameManager.NumberOfCarPerMatch) {
			for(int i = DeadCars.Count - 1; i >= 0; i--){
				Debug.Log("DeadCars[i].DisplayDriverName: " + DeadCars[i].DisplayDriverName);
				AddResultCar(DeadCars[i]);
				OnFinish(DeadCars[i], ResultCar.IndexOf(DeadCars[i]), false);
			}
			HadEndMatch = true;
			if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay (AllCarDied? 1 : 0, HadEndMatch? 1 : 0, ResultCar);
			}
		} else if(GameManager.IsMultiplay && GetNumberNetworkFinishMatch() >= GameManager.NumberOfCarPerMatch - 1) {
			for (int i = 0; i < AllCars.Count; i++) {
				if (!AllCars[i].IsFinished && !AllCars[i].IsDied && !AllCars[i].IsDisconnected) {
					AllCars[i].FinishMatchAI((int)MatchTime);
				}
			}
			for(int i = DeadCars.Count - 1; i >= 0; i--){
				AddResultCar(DeadCars[i]);
			}
			HadEndMatch = true;
			if(NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient) {
				NetworkControllerManager.EndMatchMultiplay (AllCarDied? 1 : 0, HadEndMatch? 1 : 0, ResultCar);
			}
		}
	}

	/// <summary>
	/// Places the camera 2 units above the given point.
	/// </summary>
	public static void ResetCamera(Vector3 pos) {
		CameraObj.transform.position = pos + Vector3.up * 2;
	}
		
	public static void Invoke(Skill skill) {
		Invoke(skill, 0);
	}

	/// <summary>
	/// Calls OnInvoked, then OnCast with the ammo ID; the one-argument form passes ID 0.
	/// </summary>
	public static void Invoke(Skill skill, int ammoUniqueID) {
		skill.OnInvoked ();
		CastSkill (skill, ammoUniqueID);
	}
	
	public static void CastSkill(Skill skill, int ammoUniqueID) {
		skill.OnCast (ammoUniqueID);
	}
	
	/// <summary>
	/// Finds the network ammo with this ID and steers it at the victim. Element 0 is read up front,
	/// so NetworkAmmunition must not be empty. Duplicate IDs on different objects are logged with
	/// whatever shooter details exist and pause the editor through Debug.Break; the last match in
	/// the list is the one steered.
	/// </summary>
	public static void DirectAmmoToTarget(Car victim, int ammoUniqueID, float duration) {
		BaseAmmunition foundObj = NetworkAmmunition[0];
		bool foundAmmo = false;
		for (int i = 0; i < NetworkAmmunition.Count; i++) {
			if (NetworkAmmunition[i].NetworkUniqueID == ammoUniqueID) {
				if (foundAmmo && NetworkAmmunition[i] != foundObj) {
					if (foundObj.Shooter != null && NetworkAmmunition[i].Shooter != null) {
						Debug.LogError("2 or more ammo with uniqueID = " + ammoUniqueID + " found. Old: " + foundObj.name + " by : " + foundObj.Shooter + ", networknumber: " + foundObj.Shooter.networkNumber + ", New: " + NetworkAmmunition[i].name + " by : " + NetworkAmmunition[i].Shooter + ", networknumber: " + NetworkAmmunition[i].Shooter.networkNumber);
					} else if (foundObj.Shooter == null && NetworkAmmunition[i].Shooter != null) {
						Debug.LogError("2 or more ammo with uniqueID = " + ammoUniqueID + " found. Old: " + foundObj.name + " by : " + foundObj.Shooter + ", New: " + NetworkAmmunition[i].name + " by : " + NetworkAmmunition[i].Shooter + ", networknumber: " + NetworkAmmunition[i].Shooter.networkNumber);
					} else if (foundObj.Shooter != null && NetworkAmmunition[i].Shooter == null) {
						Debug.LogError("2 or more ammo with uniqueID = " + ammoUniqueID + " found. Old: " + foundObj.name + " by : " + foundObj.Shooter + ", networknumber: " + foundObj.Shooter.networkNumber  +", New: " + NetworkAmmunition[i].name + " by : " + NetworkAmmunition[i].Shooter);
					}
					Debug.Break();
				}
				foundObj = NetworkAmmunition[i];
				foundAmmo = true;
			}
		}
		if (foundAmmo) {
			foundObj.DirectAmmoToTarget (victim, duration);
		} else {
			Debug.LogError("Can't find ammo with this ID " + ammoUniqueID);
		}
	}

	/// <summary>
	/// Null when no ammo has the ID, otherwise that ammo's shooter, which may itself be null.
	/// </summary>
	public static Car GetShooter(int ammoUniqueID) {
		BaseAmmunition ammo = GetAmmoById(ammoUniqueID);
		if (ammo == null) {
			return null;
		}
		return ammo.Shooter;
	}

	/// <summary>
	/// Returns the first match in list order.
	/// </summary>
	public static BaseAmmunition GetAmmoById(int ammoUniqueID) {
		for (int i = 0; i < NetworkAmmunition.Count; i++) {
			if (NetworkAmmunition[i].NetworkUniqueID == ammoUniqueID) {
				return NetworkAmmunition[i];
			}
		}
		return null;
	}

	
	/// <summary>
	/// Rebuilds RankCars unsorted: the player if alive and not dying, then living AI, living
	/// network and dead cars. PlayerCar must be set.
	/// </summary>
	public static void FillRankCars() {
		RankCars.Clear ();
		if (!PlayerCar.IsDied && !PlayerCar.IsDying) {
			RankCars.Add (PlayerCar);
		}
		RankCars.AddRange (LivingAICars);
		RankCars.AddRange (LivingNetworkCars);
		RankCars.AddRange (DeadCars);
	}
	/// <summary>
	/// Re-sorts the standings and keeps a speed shift on the AI: every non-player car outside first
	/// place carries +maxSpeedBoostCheat * StarCurrentMap / 3 on ModifierMaxSpeed, and the leader
	/// carries none. When the car count changed, or always in deathmatch, the shift is taken off
	/// every non-leader, the list rebuilt and sorted, then the shift put back; otherwise only a
	/// leader change moves it from the new leader to the old one.
	/// </summary>
	public static void UpdateRankCars ()
	{
		bool forceSendTrigger = false;
		if (RankCars.Count != AllCars.Count || CurrentGameMode == GAME_MODE.DEATHMATCH) {
			for (int i = 1; i < RankCars.Count; ++i) {
				if (RankCars [i] != null && RankCars [i] != PlayerCar) {
					RankCars [i].ModifierMaxSpeed -= maxSpeedBoostCheat * StarCurrentMap /3f;
				}
			}
			FillRankCars();
			forceSendTrigger = true;
			if (OnRankChange != null) {
				List<int> newList = new List<int>();
				for (int i = 0; i < RankCars.Count; i++) {
					newList.Add(i);
				}
				OnRankChange(newList);
			}
		}
		// RankCars must hold at least one car here, since index 0 is read.
		Car oldFirstCar = RankCars [0];
		// A copy of the pre-sort order lets OnRankChange report just the indexes whose ownerSide
		// changed.
		List<Car> workingRankCars = new List<Car> (GameModel.RankCars);
		if (GameModel.CurrentGameMode == GAME_MODE.RACE) {
			RankCars.Sort (SortRankList);
		} else {
			RankCars.Sort (SortRankDeathmathList);
		}
		
		if (OnRankChange != null) {
			List<int> newList = new List<int>();
			for (int i = 0; i < RankCars.Count; i++) {
				if (workingRankCars[i].ownerSide != RankCars[i].ownerSide) {
					newList.Add(i);
				}
			}
			if (newList.Count > 0) {
				OnRankChange(newList);
			}
		}
		if (forceSendTrigger) {
			for (int i = 1; i < RankCars.Count; ++i) {
				if (RankCars [i] != PlayerCar) {
					RankCars [i].ModifierMaxSpeed += maxSpeedBoostCheat * StarCurrentMap /3f;
				}
			}
		} else if (RankCars [0] != oldFirstCar) {
			if (oldFirstCar != PlayerCar) {
				oldFirstCar.ModifierMaxSpeed += maxSpeedBoostCheat * StarCurrentMap / 3f;
			}
			if (RankCars [0] != PlayerCar) {
				RankCars [0].ModifierMaxSpeed -= maxSpeedBoostCheat * StarCurrentMap / 3f;
			}				
		}
		// currentRank is 0-based, matching the sorted index; the connected master then pushes the
		// ranking to clients.
		for (int i = 0; i < RankCars.Count; ++i) {
			RankCars [i].currentRank = i;
		}
		if (NetworkControllerManager.HaveConnected () && PhotonNetwork.isMasterClient) {
			NetworkControllerManager.UpdateRankCarsClient (RankCars, PlayerCar);
		}
	}
	
	/// <summary>
	/// Disconnected cars sink to the end; otherwise a higher DeathmathScore ranks first, e.g. 12
	/// ahead of 9.
	/// </summary>
	static int SortRankDeathmathList(Car _car1, Car _car2){
		if (_car1.IsDisconnected) {
			Debug.LogWarning(_car1.IsDisconnected);
			return 1;
		}
		if (_car2.IsDisconnected) {
			Debug.LogWarning(_car2.IsDisconnected);
			return -1;
		}
		return _car2.DeathmathScore.CompareTo (_car1.DeathmathScore);
	}

	/// <summary>
	/// Race comparator, where a negative result puts _car1 ahead. Disconnected cars go last; in
	/// multiplayer finished cars lead, ordered by PositionMultiplay; after that, more laps, having
	/// a checkpoint, a higher OfficialIndex, a shortcut checkpoint over a normal one, and a higher
	/// shortcut index each rank ahead.
	/// </summary>
	static int SortRankList (Car _car1, Car _car2)
	{
		if (_car1.IsDisconnected) {
			return 1;
		}
		if (_car2.IsDisconnected) {
			return -1;
		}
		if(GameManager.IsMultiplay) {
			if (_car1.IsFinished && _car2.IsFinished) {
				if (_car1.PositionMultiplay < _car2.PositionMultiplay) {
					return -1;
				} else {
					return 1;
				}
			} else if (_car1.IsFinished && !_car2.IsFinished) {
				return -1;
			} else if (!_car1.IsFinished && _car2.IsFinished) {
				return 1;
			}

		}
		//if dead, he is at the end of list
		if (!_car1.IsDied && (_car2.IsDied)) {
			return -1;
		}
		if (_car1.IsDied && !_car2.IsDied) {
			return 1;
		}
		if (_car1.IsDied && _car2.IsDied) {
			return 0;
		}
		
		//Check Laps
		if (_car1.Lap > _car2.Lap) {
			return -1;
		}
		if (_car1.Lap < _car2.Lap) {
			return 1;
		}

		if (!_car1.CurrentCheckPointTranform) {
			return 1;
		}
		
		if (!_car2.CurrentCheckPointTranform) {
			return -1;
		}
		
		//Check Important Check Point
		if (_car1.CurrentCheckPointTranform.OfficialIndex > _car2.CurrentCheckPointTranform.OfficialIndex) {
			return -1;
		}
		if (_car1.CurrentCheckPointTranform.OfficialIndex < _car2.CurrentCheckPointTranform.OfficialIndex) {
			return 1;
		}

		if (_car1.CurrentCheckPointTranform.isShortcutCheckPoint && !_car2.CurrentCheckPointTranform.isShortcutCheckPoint) {
			return -1;
		}
		if (!_car1.CurrentCheckPointTranform.isShortcutCheckPoint && _car2.CurrentCheckPointTranform.isShortcutCheckPoint) {
			return 1;
		}
		if (_car1.CurrentCheckPointTranform.isShortcutCheckPoint && _car2.CurrentCheckPointTranform.isShortcutCheckPoint) {
			return (int) Mathf.Sign(_car2.CurrentCheckPointTranform.index - _car1.CurrentCheckPointTranform.index);
		}
		
		//Check Distance to important CheckPoint
		if ((_car1.carTransform.position - _car1.CurrentCheckPointTranform.myTranform.position).sqrMagnitude > (_car2.carTransform.position - _car2.CurrentCheckPointTranform.myTranform.position).sqrMagnitude) {
			return -1;
		}
		return 1;
	}
	
	/// <summary>
	/// Among cars in RankCars that are not dead, dying or disconnected, returns the one ranked one
	/// place ahead; the leader wraps to the last car, e.g. with 4 active cars index 0 gets index 3.
	/// currentCar must be active and in RankCars.
	/// </summary>
	public static Car GetAheadCar(Car currentCar) {
		List<Car> listCars = new List<Car>(RankCars);
		for(int i = listCars.Count - 1; i >= 0; i--) {
			if (listCars[i].IsDied || listCars[i].IsDying || listCars[i].IsDisconnected) {
				listCars.RemoveAt(i);
			}
		}
 		int currentRank = listCars.IndexOf(currentCar);
		
		int aheadRank = currentRank - 1;
		if (aheadRank == -1) {
			aheadRank = listCars.Count - 1;
		}
		return listCars[aheadRank];
	}
	
	/// <summary>
	/// Scores 1000 per car placed behind, minus FinishTime, e.g. first of 5 with FinishTime 95
	/// scores 4 * 1000 - 95 = 3905; a car not in ResultCar has IndexOf -1 and so scores Count *
	/// 1000 - FinishTime.
	/// </summary>
	public static int ScoreByCar(Car carScript){
		return (staticScript.resultList.Count - staticScript.resultList.IndexOf(carScript) - 1)*1000 - carScript.FinishTime;
	}
	
	/// <summary>
	/// Pays once per instance: the gold bonus for the player's place plus collected gold, doubled
	/// in multiplayer, e.g. 100 + 20 = 120 becomes 240. The same amount goes to Gold and
	/// ForCheckGold and is logged; a notice is shown only when the player quit early and got
	/// something. The player must be in ResultCar, as its index selects the bonus.
	/// </summary>
	public static void RewardForMatch (bool hasQuitBeforeMatchEnd)
	{
		if (!staticScript.hasRewarded) {
			staticScript.hasRewarded = true;
			int realReward = Common.GoldWinBonus [ResultCar.IndexOf (PlayerCar)] + PlayerCar.carGoldCollec;
			if (GameManager.IsMultiplay) {
				realReward *= 2;
			}
			GameManager.Gold += realReward;
			GameManager.ForCheckGold += realReward;
			TransactionLog.AddAction(TransactionAction.EndMatch, realReward);
			Debug.Log ("GameManager.Gold: " + GameManager.Gold + "---GameManager.ForCheckGold: " + GameManager.ForCheckGold);
			if(hasQuitBeforeMatchEnd && realReward > 0) {
				GameManager.ShowNotification("You have been rewarded " + realReward + " Gold");
			}
		}
	}
	
	/// <summary>
	/// Records the finished race: grand prix ranking, reward, per-map win count, win/loss
	/// difference, the player's carType count in WinnerCarsInfo (incremented whatever the result),
	/// the profile save, and a score per result car for the highscore list. ResultCar must hold at
	/// least one entry.
	/// </summary>
	public static void EndMatch(){
		Logs.LogFinishMap(GameManager.CurrentMapID, GameManager.IsMultiplay);
		//GrandPrixMode
		if(IsGrandPrix) {
			GrandPrixManager.SetCurrentTrackRanking();
		}
		RewardForMatch (false);
		// The player counts as winner only at ResultCar index 0; that adds 1 to the stored
		// win/loss difference, and any other place subtracts 1.
		if (ResultCar [0] == PlayerCar) {
			// Scenes 4–9 map to WinNumberOfMaps slots 0–5; other scenes count no map win.
			switch (GameManager.CurrentSceneIndex) {
			case 4: GameManager.WinNumberOfMaps[0]++; break;
			case 5: GameManager.WinNumberOfMaps[1]++;break;
			case 6: GameManager.WinNumberOfMaps[2]++;break;
			case 7: GameManager.WinNumberOfMaps[3]++;break;
			case 8: GameManager.WinNumberOfMaps[4]++;break;
			case 9: GameManager.WinNumberOfMaps[5]++;break;			
			}
			if(GameManager.IsMultiplay) {
				Logs.LogWinByTank(Common.GetTankName(PlayerCar.carNumber, PlayerCar.carUpgrade));
			}
			int winlose = PlayerData.LoadWinLoseDiff();
			winlose++;
			PlayerData.SaveWinLoseDiff(winlose);						
		} else {
			int winlose = PlayerData.LoadWinLoseDiff();
			winlose--;
			PlayerData.SaveWinLoseDiff(winlose);			
		}
		if(GameManager.WinnerCarsInfo.ContainsKey(PlayerCar.carType)) {
			GameManager.WinnerCarsInfo[PlayerCar.carType] = GameManager.WinnerCarsInfo[PlayerCar.carType] + 1;
		} else {
			GameManager.WinnerCarsInfo.Add(PlayerCar.carType, 1);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
		
		for(int i = 0; i < ResultCar.Count; i++){
			GameManager.HighscoreByAllUsers.Add(new KeyValuePair<string,int>(ResultCar[i].carName,ScoreByCar(ResultCar[i])));
		}
		
		
		// Scenes 4–8 save highscores under maps 1–5; other scenes save none.
		switch (GameManager.CurrentSceneIndex) {
		case 4: PlayerData.SaveHighscoreByMap(1); break;
		case 5: PlayerData.SaveHighscoreByMap(2);break;
		case 6: PlayerData.SaveHighscoreByMap(3);break;
		case 7: PlayerData.SaveHighscoreByMap(4);break;
		case 8: PlayerData.SaveHighscoreByMap(5);break;
		}
	}
	
	/// <summary>
	/// The match is over when either the all-dead flag or the ended flag is set.
	/// </summary>
	public static bool IsEndMatch() {
		if(AllCarDied){
			return true;
		}
		if(HadEndMatch) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Host side of a multiplayer deathmatch: places every tank, then runs the countdown.
	/// </summary>
	public static void OnDeathmathMultiHosted () {
		Debug.Log("OnDeathmathMultiHosted");
		staticScript.PlaceTanks();
		staticScript.StartCoroutine(staticScript.LaunchCounting());
	}

	/// <summary>
	/// A joining client places no tanks; it recomputes its ammo ID block from the current
	/// NetworkNumber, as Awake does, and runs the countdown.
	/// </summary>
	public static void OnDeathmathMultiJoined () {
		Debug.Log("OnDeathmathMultiJoined");
		staticScript._lastestAmmoID = (GameManager.NetworkNumber + 1) * 10000;
		staticScript.StartCoroutine(staticScript.LaunchCounting());
	}


	/// <summary>
	/// Offline starts the countdown at once; a multiplayer race reports this client's load to the
	/// network manager; a multiplayer deathmatch does nothing here.
	/// </summary>
	public static void OnSceneLoaded() {
		if (!GameManager.IsMultiplay) {
			staticScript.StartCoroutine(staticScript.LaunchCounting());
		} else {
			if(!GameManager.IsDeathMap) {
				NetworkControllerManager.OnGameModelLoaded(GameManager.NetworkNumber);
				//placetanks when all client connected
			}
		}
	}
	
	public static void OnAllClientLoadedIngame() {
		staticScript.StartCoroutine(staticScript.LaunchCounting());
	}

	/// <summary>
	/// Looping themes are kept in GameManager.mapThemeSoundObjs; scene 6's one-shot intro is not,
	/// and its loop is delayed by the intro's length so it starts as the intro ends. Scene 7 layers
	/// two loops, and scene 12 uses the deathmatch theme.
	/// </summary>
	IEnumerator PlayMapThemeSound(float delay) {
		yield return new WaitForSeconds(delay);
		switch (GameManager.CurrentSceneIndex) {
		case 4: GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map1, 0f, "Map1_Theme", true)); break;
		case 5: GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map2, 0f, "Map2_Theme", true));break;
		case 6: 
			SoundManager.PlayBGM(SoundClipEnum.map3_intro, 0f, "map3_intro", false);
			GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map3, SoundManager.GetClipLength(SoundClipEnum.map3_intro), "Map3_Theme", true));
			break;
		case 7: 
			GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map4, 0f, "Map4_Theme", true));
			GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map4_2, 0f, "Map4_2_Theme", true));
			break;
		case 8: GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map5, 0f, "Map5_Theme", true));break;
		case 9: GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map6, 0f, "Map6_Theme", true));break;
		case 12: GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.deathmatch, 0f, "map_deathmatch", true));break;
		}
	}
	
	/// <summary>
	/// Runs the start sequence. Normally the countdown starts, music is scheduled for 5.5 s, the
	/// camera moves to the player at 5.5 s and locks to follow at 8 s. A reconnecting multiplayer
	/// client instead waits for PlayerCar, follows it at once, waits 5 s, schedules music 5 s later
	/// and skips the countdown; only that path calls StartRace here.
	/// </summary>
	IEnumerator LaunchCounting () {
		Debug.Log("LaunchCounting");
		bool shouldCount = true;
		//Counting logic: if player jump into an exist match, no count
		if(GameManager.IsMultiplay && NetworkControllerManager.CurrentRoomInfo.isReconnected) {
			shouldCount = false;
		}
		if (shouldCount) {
			GamePresentation.StartCounting();
			yield return new WaitForSeconds(.5f);
			StartCoroutine(PlayMapThemeSound(5f));
			yield return new WaitForSeconds(5f);
			CameraControl.DisableSlideCamera();
			CameraControl.MoveToTarget(PlayerCar.carTransform);		
			yield return new WaitForSeconds(2.5f);
			CameraControl.DisableSlideCamera();
			CameraControl.DisableLookAtFunction();
			CameraControl.SetFollowTransform(PlayerCar.carTransform);//prevent temporary disable camera function not working when re-enable
		} else {
			while (PlayerCar == null) {
				yield return new WaitForEndOfFrame();
			}
			CameraControl.DisableSlideCamera();
			CameraControl.SetFollowTransform(PlayerCar.carTransform, true);

			yield return new WaitForSeconds(5f);
			StartCoroutine(PlayMapThemeSound(5f));
			GamePresentation.SkipCounting ();
		}
		// The lap count is set from the map table only in race mode.
		if(CurrentGameMode == GAME_MODE.RACE) {
			LapNo = lapNosByMap[GameManager.CurrentMapID];
		}

		GamePresentation.ResetDataOfPrevMatch();
		
		if(!IsInGameTutorial && PlayerData.IsPlayFirstTime()) {
			PlayerData.SetPlayedFirstTime();
		}

		if (!shouldCount) {
			StartRace ();
		}
	}
	
	/// <summary>
	/// Time scale 0 freezes time-based gameplay while the tutorial is drawn.
	/// </summary>
	public static void StartTutorial() {
		
		Debug.Log("Utility.ChangeTimeScale(0);");
		Utility.ChangeTimeScale(0);
		GamePresentation.HasDrawTutorial = true;
	}
	
	/// <summary>
	/// Works only for the player: returns the car in _allCars nearest the player whose
	/// GetLockingStatus is true, or null for any other caller or when none qualifies.
	/// </summary>
	public static Car findLockingCar(Car isPlayer){
		
		float minDistance = float.MaxValue; 
		Car nearestCar = null; 
		
		if(isPlayer == PlayerCar){
			foreach (var car in staticScript._allCars)
			{
				if(car.GetLockingStatus()){				
					
					float distance = Vector3.Distance(GameModel.PlayerCar.transform.position, car.transform.position);
					
					if (distance < minDistance)
					{
						nearestCar = car; 
						minDistance = distance;
					}
				}
			}
		}
		return nearestCar;
	}

	// Using for MatchMultiplay, get number of players who finished race mode
	int GetNumberNetworkFinishMatch() {
		// A car counts once if it is finished, dead or disconnected, so CheckEndRaceMode's last
		// branch treats all three as out of the race.
		int count = 0;
		for (int i = 0; i < AllCars.Count; i++) {
			if (AllCars[i].IsFinished || AllCars[i].IsDied || AllCars[i].IsDisconnected) {
				count ++;
			}
		}
		return count;
	}

	/// <summary>
	/// Appends in finishing order, so the index is the 0-based place. Offline a car is skipped if
	/// the same reference is already present; in multiplayer any car whose networkNumber is already
	/// listed is skipped.
	/// </summary>
	public static void AddResultCar(Car car) {
		if(!GameManager.IsMultiplay) {
			if(!ResultCar.Contains(car)) {
				ResultCar.Add(car);
			}
		} else {
			bool hasModify = false;
			for(int i = 0; i < ResultCar.Count; i++) {
				if(ResultCar[i].networkNumber == car.networkNumber) {
					hasModify = true;
					break;
				}
			}
			if(!hasModify) {
				ResultCar.Add(car);
			}
		}
	}

	
	/// <summary>
	/// Orders AllCars by ascending networkNumber.
	/// </summary>
	public static void SortAllCar() {
		AllCars.Sort(delegate(Car x, Car y) {
			if(x.networkNumber < y.networkNumber) return -1;
			else return 1;
		});
	}

	/// <summary>
	/// Records a death once, so repeated calls neither re-add the car nor re-raise OnCarDieEvent.
	/// Kill hooks run only when the killer is this client's car, calling both the plain and the
	/// type-and-upgrade overloads on every call, repeats included.
	/// </summary>
	public static void OnCarDie (Car carScript, Car killer)
	{
		if (!DeadCars.Contains (carScript)) {
			DeadCars.Add (carScript);
			if (OnCarDieEvent != null) {
				OnCarDieEvent(carScript);
			}
		}

		if(killer != null && killer.IsMine()) {
			if (EventManager.IsPlayingInEvent) {
				EventManager.CurrentEvent.OnEnemyKill ();
				EventManager.CurrentEvent.OnEnemyKill (carScript.carNumber, carScript.carUpgrade);
			}
			for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
				DailyMissionsManager.RunningMissions[i].OnEnemyKill ();
				DailyMissionsManager.RunningMissions[i].OnEnemyKill (carScript.carNumber, carScript.carUpgrade);
			}
		}

	}
	/// <summary>
	/// Kill-streak hooks run for this client's own car only.
	/// </summary>
	public static void OnKillStreak (Car carScript)
	{
		if(carScript.IsMine()) {
			if (EventManager.IsPlayingInEvent) {
				EventManager.CurrentEvent.OnKillStreak ();
			}
			for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
				DailyMissionsManager.RunningMissions[i].OnKillStreak ();
			}
		}
	}
	/// <summary>
	/// This and the dodge, travel, collection and nitro hooks below notify the current event only
	/// while one is playing, and every running daily mission always.
	/// </summary>
	public static void OnPlayerDodgeSuccess() {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnDodge ();
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnDodge ();
		}
	}
	public static void OnPlayerDodgeStreakGain() {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnDodgeStreak ();
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnDodgeStreak ();
		}
	}
	public static void OnPlayerDodgeDrop() {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnDodgeDrop ();
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnDodgeDrop ();
		}
	}
	public static void OnPlayerTravelled(float distance) {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnMeterTravelled (distance);
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnMeterTravelled (distance);
		}
	}
	public static void OnPlayerCollectedGold(int amount) {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnGoldCollected(amount);
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnGoldCollected(amount);
		}
	}
	public static void OnPlayerCollectedScrew(int amount) {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnScrewCollected (amount);
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnScrewCollected (amount);
		}
	}
	public static void OnPlayerUseNitro() {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnNitroUsed();
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnNitroUsed ();
		}
	}
	public static void OnReachedGoalLine(Car car) {
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnReachedGoalLine(car);
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnReachedGoalLine(car);
		}
	}
	// rank is the 0-based place in ResultCar; the hooks count places from 1.
	public static void OnFinish (Car car, int rank, bool winByKill)
	{
		if (EventManager.IsPlayingInEvent) {
			EventManager.CurrentEvent.OnFinish(car, rank + 1, winByKill);
		}
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnFinish (car, rank + 1, winByKill, MatchTime, GameManager.CurrentMapID);
		}
	}
	/// <summary>
	/// These last hooks go to daily missions only, not to the event.
	/// </summary>
	public static void OnGrandPrixPerfectWin () {
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnGrandPrixPerfectWin ();
		}
	}

	public static void OnPeacefulWin() {
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnPeacefulWin ();
		}
	}

	public static void OnDestroyAll() {
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnDestroyAll ();
		}
	}
	public static void OnKilledBySkillForm(SkillForm skillForm) {
		for (int i = 0; i < DailyMissionsManager.RunningMissions.Count; i++) {
			DailyMissionsManager.RunningMissions[i].OnKilledBySkillForm (skillForm);
		}
	}
	#endregion Common Functions
}
