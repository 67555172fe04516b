using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single scene-wide instance; the static properties all read and write the instance stored by
/// Awake, so none of them work before Awake has run.
/// </summary>
public class EventManager : MonoBehaviour {
	public static bool HasCheckedTodayEvent { get { return staticScript.hasCheckedTodayEvent; } }
	public static float TimeSinceLastCheckedEvent { get { return staticScript.timeSinceLastCheckedEvent; } set { staticScript.timeSinceLastCheckedEvent = value; } }
	public static bool IsRequestingEvent { get { return staticScript.isRequestingEvent; } }
	public static List<EventScript> CurrentEventList { get { return staticScript.currentEventList; } }
	public static List<EventScript> NewEventList { get { return staticScript.newEventList; } }
	/// <summary>
	/// Throws while CurrentEventIndex is still -1 or the list is empty, so callers must check
	/// HasEvent first.
	/// </summary>
	public static EventScript CurrentEvent { get { return staticScript.currentEventList[CurrentEventIndex]; } }
	public static int CurrentEventIndex { get { return staticScript._currentEventIndex; } set { staticScript._currentEventIndex = value; } }
	public static bool IsPlayingInEvent { get { return staticScript.isPlayingInEvent; } set { staticScript.isPlayingInEvent = value; } }

	private bool hasCheckedTodayEvent = false;
	private float timeSinceLastCheckedEvent = 0;
	private bool isRequestingEvent = false;

	private static EventManager staticScript;

	private List<EventScript> currentEventList = new List<EventScript>();
	private List<EventScript> newEventList;

	private int _currentEventIndex = -1;
	private bool isPlayingInEvent;

	private Dictionary<string, int> scoreByEventID = new Dictionary<string, int>();

	private EventRewardData _unclaimedReward;

	private string deviceID;

	//** Monobehaviour

	private void Awake () {
		// The last Awake wins: a second EventManager replaces the static instance that every
		// static accessor uses.
		staticScript = this;

		deviceID = SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Start runs once per component, so the event request is made only once here; later refreshes
	/// depend on other callers reading TimeSinceLastCheckedEvent.
	/// </summary>
	private IEnumerator Start () {
		Debug.Log("hasCheckedTodayEvent: " + hasCheckedTodayEvent);
		// if have not checked yet today event...
		if (!hasCheckedTodayEvent) {
			// wait to avoid freeze
			yield return new WaitForSeconds(0.6f);

			// request event
			RequestTodayEvent();
		}
	}

	private void OnEnable () {
		// Handlers are subscribed in OnEnable and removed in OnDisable, so callbacks that arrive
		// while the object is disabled are dropped.
		ParseHandler.OnEventsLoaded += OnEventsLoaded;
		ParseHandler.OnEventScoreLoaded += OnEventScoreLoaded;
		ParseHandler.OnEventLeaderboardLoaded += OnEventLeaderBoardLoaded;
	}

	private void OnDisable () {
		ParseHandler.OnEventsLoaded -= OnEventsLoaded;
		ParseHandler.OnEventScoreLoaded -= OnEventScoreLoaded;
		ParseHandler.OnEventLeaderboardLoaded -= OnEventLeaderBoardLoaded;
	}

	private void Update () {
		for (int i = 0; i < currentEventList.Count; i++) {
			currentEventList[i].Update(Time.deltaTime);
		}

		// if have already requested event data...
		if (hasCheckedTodayEvent && !isRequestingEvent) {
			// increase time from last request
			timeSinceLastCheckedEvent += Time.deltaTime;
		}

		// if there's unclaimed reward...
		if (!string.IsNullOrEmpty(_unclaimedReward.evenName)) {
			// update new value of gold/screw
			switch (_unclaimedReward.rewardType) {
				case RewardEnum.GOLD:
					GameManager.Gold += _unclaimedReward.rewardValue;
					GameManager.ForCheckGold += _unclaimedReward.rewardValue;
					break;
				case RewardEnum.SCREW:
					GameManager.Screws += _unclaimedReward.rewardValue;
					break;
			}

			// save profile
			PlayerData.SaveProfile(GameManager.ProfileID);

			// show popup
			EventRewardRanking.ShowPopup(_unclaimedReward.evenName, _unclaimedReward.rewardType, _unclaimedReward.rewardValue, _unclaimedReward.playerRank);

			// The high score is saved only when the rewarded event is still in the current list;
			// otherwise only the currency is granted.
			for (int i = 0; i < currentEventList.Count; i++) {
				if (_unclaimedReward.eventID == currentEventList[i].eventID) {
					SaveHightScoreEvent(currentEventList[i].eventName, currentEventList[i].eventDescription, currentEventList[i].eventScore);
				}
			}

			// clear event name
			_unclaimedReward.evenName = string.Empty;
		}

		// if there's new event list...
		if (newEventList != null && GameManager.CurrentSceneIndex != 14 && !GameManager.IsIngameScene()) {
			UpdateEventList();

			// clear data
			newEventList = null;
		}
	}

	public static void SaveHightScoreEvent (string eventName, string eventDesciprtion, int score) {
		EventInfo newInfo = new EventInfo();
		newInfo.eventName = eventName;
		newInfo.eventDesciprtion = eventDesciprtion;
		newInfo.score = score;

		PlayerData.SaveHightScoreEvent(newInfo);
	}

	/// <summary>
	/// False until the first fetched list has been applied in Update.
	/// </summary>
	public static bool HasEvent () {
		return staticScript.currentEventList.Count > 0;
	}

	/// <summary>
	/// True once any score response for this ID has arrived, even when the value is zero.
	/// </summary>
	public static bool IsScoreLoaded (string runningEventID) {
		return staticScript.scoreByEventID.ContainsKey(runningEventID);
	}

	//** Private

	private void RequestTodayEvent () {
		Debug.Log("RequestTodayEvent===========================================");
		
		// update status
		isRequestingEvent = true;

		ParseHandler.GetCurrentEvents();
	}

	//** Event

	private void OnEventsLoaded (List<EventScript> eventsList) {
		// May run off the main thread, so the list is only stored here and applied later in
		// Update.
		newEventList = eventsList;
	}

	private void UpdateEventList () {
		// update status / data
		hasCheckedTodayEvent = true;
		timeSinceLastCheckedEvent = 0;
		isRequestingEvent = false;
		// A copy is taken so that clearing newEventList in Update leaves the current list intact.
		this.currentEventList = new List<EventScript>(this.newEventList);

		// load score of events
		for (int i = 0; i < currentEventList.Count; i++) {
			Debug.Log(currentEventList[i].ToString());
			// One score request per event; the responses arrive later through OnEventScoreLoaded
			// in any order.
			ParseHandler.LoadEventScore(currentEventList[i].eventID, deviceID, GameManager.ProfileID);
		}

		// if still not have default event index...
		if (_currentEventIndex == -1) {
			// default selected first event
			_currentEventIndex = 0;
		}

		// check if player has unclaimed reward
		ParseHandler.GetUnclaimedReward(deviceID, GameManager.ProfileID);
	}

	/// <summary>
	/// A repeated response for the same event overwrites the stored score.
	/// </summary>
	private void OnEventScoreLoaded (int score, string runningEventID) {
		Debug.Log("score: " + score + " runningEventID: " + runningEventID);
		// if not have this event id in dictionary yet...
		if (!scoreByEventID.ContainsKey(runningEventID)) {
			// add new data to dictionary
			scoreByEventID.Add(runningEventID, score);
		} else {
			// update the new data
			scoreByEventID[runningEventID] = score;
		}

		// check for all event in current list...
		foreach (EventScript tmpEvent in currentEventList) {
			// if found match event...
			if (tmpEvent.eventID == runningEventID) {
				// update score to this event
				tmpEvent.OnGetScoreFromServer(score);
			}
		}
	}

	/// <summary>
	/// The first event with a matching ID gets the board, and the user rank is recalculated from
	/// it.
	/// </summary>
	private void OnEventLeaderBoardLoaded (string runningEventID, List<EventLeaderBoardScore> leaderBoard) {
		// find for event with specified ID
		for (int i = 0; i < currentEventList.Count; i++) {
			// if found...
			if (currentEventList[i].eventID == runningEventID) {
				// set leader board for this event
				currentEventList[i].eventLeaderBoard = leaderBoard;

				// sort leader board
				currentEventList[i].SortScoreBoard();

				break;
			}
		}
	}

	// save info of reward for player to use when update network
	public static void GetUnclaimedReward (string eventName, RewardEnum rewardType, int rewardValue, int playerRank, string eventID, int score) {
		staticScript._unclaimedReward.evenName = eventName;
		staticScript._unclaimedReward.rewardType = rewardType;
		staticScript._unclaimedReward.rewardValue = rewardValue;
		staticScript._unclaimedReward.playerRank = playerRank;
		staticScript._unclaimedReward.eventID = eventID;
		staticScript._unclaimedReward.score = score;
	}
}
