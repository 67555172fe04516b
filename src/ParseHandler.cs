/*
 * Talks to a Parse backend for a timed-event feature. It polls a cloud function for server time,
 * queries the events running now and their details, and reads and writes per-player scores in the
 * event_ranking class. Server time is fetched once a minute by a coroutine and advanced locally
 * every frame in between. Event loading waits until the first time reply has arrived, because its
 * date filters use that time. Public static methods go through the instance stored in Awake, so
 * one ParseHandler must have woken before they are called, and results are sent out through the
 * static callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System;
using System.Threading.Tasks;
using System.Linq;

public class ParseHandler : MonoBehaviour {
	/// <summary>
	/// Set by the most recent Awake; every static entry point starts its work on this instance.
	/// </summary>
	private static ParseHandler staticScript;

	/// <summary>
	/// Most recent Parse task started by the server-time or event coroutines; each new request
	/// replaces it, and Update inspects whichever one is current.
	/// </summary>
	private Task newTask;
	private Dictionary<string, object> resultDict;
	/// <summary>
	/// Server time estimate: set from each GetServerTime reply, advanced by frame time in Update
	/// between replies, and used as the window for the current-events query.
	/// </summary>
	private DateTime currentTime;
	/// <summary>
	/// Set once the polling coroutine starts, so IEGetCurrentEvents does not launch a second
	/// poller.
	/// </summary>
	private bool isTimeStartedUpdate;
	/// <summary>
	/// Becomes true after the first successful time reply; IEGetCurrentEvents waits on it.
	/// </summary>
	private bool gotServerTimeOnce;
	public static System.Action<DateTime> OnServerTimeLoaded;
	public static System.Action<List<EventScript>> OnEventsLoaded;
	public static System.Action<int, string> OnEventScoreLoaded;
	public static System.Action<string, List<EventLeaderBoardScore>> OnEventLeaderboardLoaded;
	/// <summary>
	/// Score rows this client has loaded or created; IESetEventScore searches it so an existing row
	/// is updated rather than a new one inserted.
	/// </summary>
	List<ParseObject> eventScoreList = new List<ParseObject>();

	void Awake () {
		staticScript = this;
	}

	IEnumerator Start () {
		StartCoroutine(IEGetServerTime());
		yield break;
	}

	void Update () {
		// Converts the frame delta in seconds to a TimeSpan, e.g. 0.016 s becomes 16 ms, so the
		// clock keeps moving between server replies.
		TimeSpan timestep = TimeSpan.FromMilliseconds(Time.deltaTime * 1000);
		currentTime += timestep;

		// Checks whichever task was started last, so these logs repeat every frame while that task
		// stays cancelled or faulted.
		if (newTask.IsCanceled) {
			Debug.Log("Task cancelled");
			Debug.Log("Cant get server time: " + newTask.Exception.Message);
		}else if (newTask.IsFaulted) {
			Debug.Log("Task Faulted");
			foreach(Exception e in newTask.Exception.InnerExceptions) {
				Debug.Log("Error message " + e.Message);
			}
		}
	}

	/// <summary>
	/// Loops forever: starts a request, waits frame by frame for it to finish, then waits 60
	/// seconds before the next one.
	/// </summary>
	IEnumerator IEGetServerTime () {
		isTimeStartedUpdate = true;
		Debug.Log("Parse Start");
		while (true) {
			// The continuation casts the reply to DateTime, stores it, marks the first success and
			// raises OnServerTimeLoaded.
			newTask = ParseCloud.CallFunctionAsync<object>("GetServerTime", resultDict).ContinueWith((t) => {
				currentTime = (DateTime)t.Result;
				gotServerTimeOnce = true;
				if (OnServerTimeLoaded != null) {
					OnServerTimeLoaded(currentTime);
				}
			});
			while (!newTask.IsCompleted) {
				if (newTask.IsFaulted || newTask.IsCanceled) {
					Debug.Log("Cant get server time: " + newTask.Exception.Message);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(60f);
		}
	}

	public static void GetCurrentEvents () {
		staticScript.StartCoroutine(staticScript.IEGetCurrentEvents());
	}

	IEnumerator IEGetCurrentEvents () {
		// If Start has not begun polling yet, the poller is started here, and the loop waits until
		// a server time exists, because the query below filters on currentTime.
		while (!gotServerTimeOnce) {
			if (!isTimeStartedUpdate) {
				StartCoroutine(IEGetServerTime());
			}
			yield return new WaitForEndOfFrame();
		}

		EventManager.TimeSinceLastCheckedEvent = 0;

		List<ParseObject> results = new List<ParseObject>();
		// Selects event_list rows flagged isRunning whose start is before and whose end is after
		// the current server time, that is, the events active right now.
		ParseQuery<ParseObject> latestEventQuery = ParseObject.GetQuery("event_list")
			.WhereEqualTo("isRunning", true)
			.WhereGreaterThan("endDate", currentTime)
			.WhereLessThan("startDate", currentTime);
		latestEventQuery.Include("event_detail");
		// Results are copied inside the continuation; the loop below polls for completion each
		// frame and abandons the whole load on a fault or cancel.
		newTask = latestEventQuery.FindAsync().ContinueWith(t => {
			results = new List<ParseObject>(t.Result);
		});
		while (!newTask.IsCompleted) {
			if (newTask.IsFaulted) {
				Debug.LogError("Task Faulted");
				yield break;
			}
			if (newTask.IsCanceled) {
				Debug.LogError("Task Canceled");
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("GetCurrentEvent Parsed " + results.Count);

		List<EventScript> allEvents = new List<EventScript>();
		// Event details are fetched one event at a time by eventName, and each is decoded into an
		// EventScript before the next query starts.
		for (int i = 0; i < results.Count; i++) {
			string eventName = results[i].Get<string>("eventName");
			int timeMultiplier = results[i].Get<int>("timeMultiplier");
			DateTime eventStartDate = results[i].Get<DateTime>("startDate");
			DateTime eventEndDate = results[i].Get<DateTime>("endDate");

			ParseQuery<ParseObject> eventDetailQuery = ParseObject.GetQuery("event_detail")
				.WhereEqualTo("eventName", eventName);
			// Replaced by the query result once the query succeeds.
			ParseObject eventDetailPO = new ParseObject("event_detail");
			newTask = eventDetailQuery.FirstAsync().ContinueWith(t => {
				eventDetailPO = t.Result;
			});
			while (!newTask.IsCompleted) {
				if (newTask.IsFaulted) {
					Debug.LogError("Task Faulted");
					yield break;
				}
				if (newTask.IsCanceled) {
					Debug.LogError("Task Canceled");
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
			// A task that faults or cancels between two polls also counts as completed and leaves
			// the loop, so this check skips only that event instead of ending the load.
			if (newTask.IsFaulted || newTask.IsCanceled) {
				Debug.LogError("Event detail not loaded: " + eventName);
				continue;
			}

			EventScript newEvent = new EventScript();
			newEvent.startDate = eventStartDate;
			newEvent.endDate = eventEndDate;
			newEvent.eventID = results[i].ObjectId;
			newEvent.eventName = eventDetailPO.Get<string>("eventName");
			newEvent.eventDescription = eventDetailPO.Get<string>("eventDescription");
			newEvent.eventProgressLabel = eventDetailPO.Get<string>("progressLabel");
			newEvent.eventGameMode = (GAME_MODE)eventDetailPO.Get<int>("gameMode");
			// Parsed from the category name, ignoring case; a name that is not in
			// EventCategoryEnum throws.
			newEvent.eventCategory = (EventCategoryEnum)System.Enum.Parse(typeof(EventCategoryEnum), eventDetailPO.Get<string>("eventCategory"), true);

			// Goals are integers separated by "...", scaled by the event's timeMultiplier; for
			// example "10...50" with multiplier 2 gives goals {20, 100}.
			string[] eventGoalsStrings = eventDetailPO.Get<string>("goal").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
			newEvent.goals = new int[eventGoalsStrings.Length];
			for (int goalLevel = 0; goalLevel < eventGoalsStrings.Length; goalLevel++) {
				newEvent.goals[goalLevel] = timeMultiplier * int.Parse(eventGoalsStrings[goalLevel]);
			}

			// Each progress reward is "TYPE:value". Values are multiplied by timeMultiplier except
			// for TANK rewards, which keep the raw value: with multiplier 3, a non-TANK value of
			// 100 becomes 300, while TANK:2 stays 2.
			string[] progressRewardsString = eventDetailPO.Get<string>("progressRewards").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
			newEvent.progressRewardTypes = new RewardEnum[progressRewardsString.Length];
			newEvent.progressRewardValues = new int[progressRewardsString.Length];
			for (int goalLevel = 0; goalLevel < progressRewardsString.Length; goalLevel++) {
				string[] keyAndValue = progressRewardsString[goalLevel].Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries);
				newEvent.progressRewardTypes[goalLevel] = (RewardEnum)System.Enum.Parse(typeof(RewardEnum), keyAndValue[0], true);
				if (newEvent.progressRewardTypes[goalLevel] != RewardEnum.TANK) {
					newEvent.progressRewardValues[goalLevel] = timeMultiplier * int.Parse(keyAndValue[1]);
				}else {
					newEvent.progressRewardValues[goalLevel] = int.Parse(keyAndValue[1]);
				}
			}

			// Rank ranges are "start-end" pairs separated by "...", and each entry needs both
			// numbers. The list is then reversed, so "1-1...2-10" becomes [[2,10],[1,1]].
			string[] rankRangeStrings = eventDetailPO.Get<string>("rankRanges").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
			newEvent.rankRanges = new List<int[]>();
			for (int rangeLevel = 0; rangeLevel < rankRangeStrings.Length; rangeLevel++) {
				string[] startAndEndRangeString = rankRangeStrings[rangeLevel].Split(new string[]{"-"}, System.StringSplitOptions.RemoveEmptyEntries);
				int[] startAndEndRange = new int[startAndEndRangeString.Length];
				startAndEndRange[0] = int.Parse(startAndEndRangeString[0]);
				startAndEndRange[1] = int.Parse(startAndEndRangeString[1]);
				newEvent.rankRanges.Add(startAndEndRange);
			}
			newEvent.rankRanges.Reverse();

			// Uses the same TYPE:value scaling as progress rewards, but this array keeps the
			// stored order while rankRanges above was reversed.
			string[] rankRewardsString = eventDetailPO.Get<string>("rankRewards").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
			newEvent.rankRewardTypes = new RewardEnum[rankRewardsString.Length];
			newEvent.rankRewardValues = new int[rankRewardsString.Length];
			for (int rangeLevel = 0; rangeLevel < rankRewardsString.Length; rangeLevel++) {
				string[] keyAndValue = rankRewardsString[rangeLevel].Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries);
				newEvent.rankRewardTypes[rangeLevel] = (RewardEnum)System.Enum.Parse(typeof(RewardEnum), keyAndValue[0], true);
				if (newEvent.rankRewardTypes[rangeLevel] != RewardEnum.TANK) {
					newEvent.rankRewardValues[rangeLevel] = timeMultiplier * int.Parse(keyAndValue[1]);
				}else {
					newEvent.rankRewardValues[rangeLevel] = int.Parse(keyAndValue[1]);
				}
			}

			allEvents.Add(newEvent);

			// SetEvent is called after the event joins the list and receives the unscaled
			// multiplier.
			newEvent.SetEvent(timeMultiplier);
		}

		// Raised once after all events are processed; with no running events the list is empty.
		if (OnEventsLoaded != null) {
			OnEventsLoaded(allEvents);
		}
	}

	/// <summary>
	/// Loads every event_ranking row for one event. Rows that match both name and deviceID are
	/// cached and reported through OnEventScoreLoaded, and rows with a positive score form the
	/// leaderboard. If the event has no rows, neither callback fires.
	/// </summary>
	public static void LoadEventScore (string runningEventId, string deviceID, string name) {
		ParseQuery<ParseObject> query = ParseObject.GetQuery("event_ranking");
		query = query.WhereEqualTo("running_event_id", runningEventId);
		query.FindAsync().ContinueWith(t => {
			List<ParseObject> queryResult = new List<ParseObject>(t.Result);
			if (queryResult.Count > 0) {
				List<EventLeaderBoardScore> leaderboardScoreList = new List<EventLeaderBoardScore>();
				for (int i = 0; i < queryResult.Count; i++) {
					if (queryResult[i].Get<string>("name") == name && queryResult[i].Get<string>("deviceID") == deviceID) {
						ParseObject loadedScorePO = queryResult[i];
						// Cached so that a later SetEventScore for the same event and name updates
						// this row.
						staticScript.eventScoreList.Add(loadedScorePO);
						if (OnEventScoreLoaded != null) {
							OnEventScoreLoaded(loadedScorePO.Get<int>("score"), runningEventId);
						}
					}
					EventLeaderBoardScore newLeaderboardScore = new EventLeaderBoardScore();
					newLeaderboardScore.racerName = queryResult[i].Get<string>("name");
					newLeaderboardScore.eventScore = queryResult[i].Get<int>("score");
					// Zero or negative scores are left off the leaderboard, but the player's own
					// score is still reported above.
					if (newLeaderboardScore.eventScore > 0) {
						leaderboardScoreList.Add(newLeaderboardScore);
					}
				}
				if (OnEventLeaderboardLoaded != null) {
					OnEventLeaderboardLoaded(runningEventId, leaderboardScoreList);
				}
			}else {
				
			}
		});
	}

	public static void SetEventScore (string runningEventId, int score, string deviceID, string name) {
		staticScript.StartCoroutine(staticScript.IESetEventScore(runningEventId, score, deviceID, name));
	}

	/// <summary>
	/// Builds a new row, but swaps in a cached row for the same event when one exists, so only its
	/// score changes and the save updates that row.
	/// </summary>
	IEnumerator IESetEventScore (string runningEventId, int score, string deviceID, string name) {
		ParseObject eventRankingObject = new ParseObject("event_ranking");
		eventRankingObject.Add("deviceID", deviceID);
		eventRankingObject.Add("name", name);
		eventRankingObject.Add("score", score);
		eventRankingObject.Add("running_event_id", runningEventId);
		eventRankingObject.Add("isReceiveReward", false);
		bool isNewObject = true;
		// The match checks the event id and name only, not deviceID.
		for (int i = 0; i < eventScoreList.Count; i++) {
			if (eventScoreList[i].Get<string>("running_event_id") == runningEventId &&
				eventScoreList[i].Get<string>("name") == name) {
				eventRankingObject = eventScoreList[i];
				isNewObject = false;
				break;
			}
		}
		if (isNewObject) {
			eventScoreList.Add(eventRankingObject);
		}else {
			eventRankingObject["score"] = score;
		}
		// Waits for the save frame by frame; a fault or cancel ends the coroutine with an error
		// log.
		Task saveTask = eventRankingObject.SaveAsync();
		float timeOut = 15f;
		while (!saveTask.IsCompleted) {
			if (saveTask.IsFaulted) {
				Debug.LogError("Task Faulted");
				yield break;
			}
			if (saveTask.IsCanceled) {
				Debug.LogError("Task Canceled");
				yield break;
			}
			yield return new WaitForEndOfFrame();
			timeOut -= Time.deltaTime;
			// After 15 seconds without completion, a second SaveAsync is started and the loop
			// exits without waiting for it.
			if (timeOut < 0) {
				saveTask = eventRankingObject.SaveAsync();
				timeOut = 15f;
				break;
			}
		}
	}

	/// <summary>
	/// Finds the player's unclaimed ranking row. If its event is no longer running, it computes the
	/// player's rank, picks the matching rank reward and hands it to EventManager, then marks the
	/// row claimed. The steps chain as nested continuations, and each empty else branch ends the
	/// chain with nothing reported.
	/// </summary>
	public static void GetUnclaimedReward (string deviceID, string profileName) {
		ParseQuery<ParseObject> query = ParseObject.GetQuery("event_ranking");
		query = query.WhereEqualTo("deviceID", deviceID);
		query = query.WhereEqualTo("name", profileName);
		query = query.WhereEqualTo("isReceiveReward", false);
		query
		.FindAsync().ContinueWith(t => {
			List<ParseObject> queryResult = new List<ParseObject>(t.Result);
			if (queryResult.Count > 0) {
				// Only the first unclaimed row is handled per call.
				ParseObject eventRankingPO = queryResult[0];
				string eventID = eventRankingPO.Get<string>("running_event_id");
				int eventScore = eventRankingPO.Get<int>("score");
				ParseQuery<ParseObject> eventListQuery = ParseObject.GetQuery("event_list");
				eventListQuery = eventListQuery.WhereEqualTo("objectId", eventID);
				eventListQuery = eventListQuery.WhereEqualTo("isRunning", false);
				eventListQuery
				.FindAsync().ContinueWith(t2 => {
					List<ParseObject> eventListQueryResults = new List<ParseObject>(t2.Result);
					if (eventListQueryResults.Count > 0) {
						ParseQuery<ParseObject> playerRankQuery = ParseObject.GetQuery("event_ranking");
						playerRankQuery = playerRankQuery.WhereEqualTo("running_event_id", eventID);
						// Rank is one plus the number of rows in the same event with a strictly
						// higher score, so tied players share a rank; for example, 4 higher scores
						// give rank 5.
						playerRankQuery = playerRankQuery.WhereGreaterThan("score", eventScore);
						playerRankQuery.CountAsync().ContinueWith(t3 => {
							int playerRank = 1 + t3.Result;
							// The event_list row's rankRewards field points to its detail object,
							// which is fetched before its strings are read.
							ParseObject eventDetailPO = eventListQueryResults[0].Get<ParseObject>("rankRewards");
							eventDetailPO.FetchAsync().ContinueWith(t4 => {
								string[] rankRangeStrings = eventDetailPO.Get<string>("rankRanges").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
								List<int[]> rankRanges = new List<int[]>();
								for (int i = 0; i < rankRangeStrings.Length; i++) {
									string[] startAndEndRangeString = rankRangeStrings[i].Split(new string[]{"-"}, System.StringSplitOptions.RemoveEmptyEntries);
									int[] startAndEndRange = new int[startAndEndRangeString.Length];
									startAndEndRange[0] = int.Parse(startAndEndRangeString[0]);
									startAndEndRange[1] = int.Parse(startAndEndRangeString[1]);
									rankRanges.Add(startAndEndRange);
								}
								rankRanges.Reverse();
								int timeMultiplier = eventListQueryResults[0].Get<int>("timeMultiplier");
								string[] rankRewardsString = eventDetailPO.Get<string>("rankRewards").Split(new string[]{"..."}, System.StringSplitOptions.RemoveEmptyEntries);
								// Walks from the last index down and takes the first range whose
								// end is at least the rank. With stored ranges
								// "1-1...2-10...11-100", the reversed list is
								// [[11,100],[2,10],[1,1]]: rank 5 fails at i=2 (5<=1) and matches
								// at i=1 (5<=10), taking rank reward 1. rankRanges needs at least
								// as many entries as rankRewards.
								for (int i = rankRewardsString.Length-1; i >= 0; i--) {
									if (playerRank <= rankRanges[i][1]) {
										string[] keyAndValue = rankRewardsString[i].Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries);
										RewardEnum rewardType = (RewardEnum)System.Enum.Parse(typeof(RewardEnum), keyAndValue[0], true);
										int rewardValue = rewardType != RewardEnum.TANK ? timeMultiplier * int.Parse(keyAndValue[1]) : int.Parse(keyAndValue[1]);
										EventManager.GetUnclaimedReward(eventDetailPO.Get<string>("eventName"), rewardType, rewardValue, playerRank, eventID, eventScore);
										// The row is marked claimed and saved without waiting;
										// once that save lands, later calls no longer select it.
										eventRankingPO["isReceiveReward"] = true;
										Debug.Log(eventRankingPO.ObjectId);
										eventRankingPO.SaveAsync();
										break;
									}
								}
							});
						});
					}else {
						
					}
				});
			}else {
				
			}
		});
	}
}
