/*
 * Holds one server event's definition (goals, progress and rank rewards, dates) and the local
 * player's progress in it. SetEvent picks a specificEvent handler from the index of the event name
 * in Common.eventNames; the gameplay hooks forward to that handler, which calls back into
 * IncreaseScore. The score goes to ParseHandler at most once per 15 seconds during play and on
 * finishing, and comes back through OnGetScoreFromServer. The leaderboard is filled separately,
 * and SortScoreBoard derives userRank from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventScript {
	public string eventID;
	public int eventNumber;

	/// <summary>
	/// Scoring rules for this event; null until SetEvent runs, so every On* forwarder needs
	/// SetEvent to have been called first.
	/// </summary>
	private specificEvent specifiedEvent;

	public GAME_MODE eventGameMode = GAME_MODE.RACE;
	public string eventName;
	public string eventDescription;

	public string eventProgressLabel;
	public EventCategoryEnum eventCategory;

	public int[] goals;
	public RewardEnum[] progressRewardTypes;
	public int[] progressRewardValues;
	/// <summary>
	/// Each entry is a {low, high} rank pair, matched by index with rankRewardTypes and
	/// rankRewardValues.
	/// </summary>
	public List<int[]> rankRanges = new List<int[]>();
	public RewardEnum[] rankRewardTypes;
	public int[] rankRewardValues;
	public int timeMultiplier = 1;
	public DateTime startDate, endDate;

	public int userRank;
	public int eventScore;
	public List<EventLeaderBoardScore> eventLeaderBoard = new List<EventLeaderBoardScore>();
	private float timeSinceLastCommitScore = 0;
	private bool hasScoreChangedSinceLastCommit = false;

	/// <summary>
	/// One claimed flag per progress reward, indexed by progress level.
	/// </summary>
	private bool[] claimedBonuses = new bool[] {false, false, false, false};
	public bool[] ClaimedBonuses {
		get {
			return claimedBonuses;
		}
	}

	//specificEvent
	public bool requireTransformerAsEnemy;
	public int nonTransformerDamageReducePercent;
	public int nitroChanceMultiplier = 1; // mutiple chance get nitro

	// need to update claim status later, because profile id has not been load yet
	private bool needToUpdateClaimStatus;

	/// <summary>
	/// eventName must be set before this call, since the handler is chosen from it.
	/// </summary>
	public void SetEvent(int _timeMultiplier) {
		// IndexOf gives -1 when the name is not listed, which falls to the default case.
		eventNumber = Array.IndexOf(Common.eventNames, eventName);

		// update specific event by event number
		switch (eventNumber) {
			case 1:
			specifiedEvent = new event001 ();
			break;
			case 2:
			specifiedEvent = new event002 ();
			break;
			case 3:
			specifiedEvent = new event003 ();
			break;
			case 4:
			specifiedEvent = new event004 ();
			break;
			case 5:
			specifiedEvent = new event005 ();
			break;
			case 6:
			specifiedEvent = new event006 ();
			break;
			case 7:
			specifiedEvent = new event007 ();
			break;
			case 8:
			specifiedEvent = new event008 ();
			break;
			case 9:
			specifiedEvent = new event009 ();
			break;
			case 10:
			specifiedEvent = new event010 ();
			break;
			case 11:
			specifiedEvent = new event011 ();
			break;
			case 12:
			specifiedEvent = new event012 ();
			break;
			case 13:
			specifiedEvent = new event013 ();
			break;
			case 14:
			specifiedEvent = new event014 ();
			break;
			case 15:
			specifiedEvent = new event015 ();
			break;
			case 16:
			specifiedEvent = new event016 ();
			break;
			case 17:
			specifiedEvent = new event017 ();
			break;
			default:
			Debug.LogError ("Didn't set event for number " + eventNumber + " , name: " + eventName);
			// An unknown number gets the base handler, whose hooks score nothing.
			specifiedEvent = new specificEvent ();
			break;
		}
		
		// parent is set before Init so the handler can already reach this event from Init.
		specifiedEvent.parent = this;
		specifiedEvent.Init();
		
		this.timeMultiplier = _timeMultiplier;
	}

	public string ToString () {
		return 
			"eventID: " + eventID + 
			"\neventName: " + eventName + 
			"\neventDescription: " + eventDescription + 
			"\neventCategory: " + eventCategory + 
			"\ngoals[0]: " + goals[0] + 
			"\nprogressRewardTypes[0]: " + progressRewardTypes[0] +  
			"\nrankRanges[0]: " + rankRanges[0][0] + "-" + rankRanges[0][1] + 
			"\nrankRewardTypes[0]: " + rankRewardTypes[0] + 
			"\nrankRewardValues[0]: " + rankRewardValues[0] + 
			"\nstartDate: " + startDate + 
			"\nendDate: " + endDate + 
			"\n";
	}

	public void Update (float deltaTime) {
		// if need to update claim status...
		if (needToUpdateClaimStatus) {
			// update for each progress reward
			for (int i = 0; i < claimedBonuses.Length; i++) {
				// While the flag is set the claim flags are reloaded from PlayerData every frame,
				// so they follow the profile once it has loaded.
				claimedBonuses[i] = PlayerData.GetClaimedStatus(eventID, i, GameManager.ProfileID);
			}
		}

		timeSinceLastCommitScore += deltaTime;
	}

	public void SortScoreBoard () {
		// sord player by score
		eventLeaderBoard.Sort(delegate(EventLeaderBoardScore x, EventLeaderBoardScore y) {
			// Comparing y to x sorts descending, so the highest score is entry 0.
			return y.eventScore.CompareTo(x.eventScore);
		});

		// calculate player rank
		userRank = 0;
		for (int i = 0; i < eventLeaderBoard.Count; i++) {
			if (eventLeaderBoard[i].racerName == GameManager.ProfileID) {
				// A row is taken as the player's only when both name and score match the local
				// eventScore; if none match userRank stays 0, and if several match the last one
				// wins.
				if (eventLeaderBoard[i].eventScore == eventScore) {
					userRank = i + 1;
				}
			}
		}
	}

	public void IncreaseScore (int amount) {
		eventScore += amount;
		hasScoreChangedSinceLastCommit = true;
		Debug.Log("Increase score " + amount + " timeSinceLastCommitScore: " + timeSinceLastCommitScore);
		// update each 15s
		if (timeSinceLastCommitScore > 15) {
			CommitScore();
		}
	}

	private void CommitScore () {
		timeSinceLastCommitScore = 0;
		hasScoreChangedSinceLastCommit = false;

		// The timer and change flag are reset before sending, so the next 15-second window starts
		// now.
		ParseHandler.SetEventScore(eventID, eventScore, SystemInfo.deviceUniqueIdentifier, GameManager.ProfileID);
	}

	public void OnGetScoreFromServer (int _score) {
		this.eventScore = _score;

		// Makes Update reload the claim flags for the profile.
		needToUpdateClaimStatus = true;
	}

	public bool CouldBeCollected (int progressLevel) {
		return CurrentProgressLevel() >= progressLevel;
	}

	public void ClaimProgressReward (int progressLevel) {
		SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho);

		// GOLD and SCREW add the value and save the profile; TANK unpacks it as in the ranking
		// table (312 is prefix 3, number 12) and adds timeMultiplier tokens, not the value.
		switch (progressRewardTypes[progressLevel]) {
			case RewardEnum.GOLD:
			GameManager.Gold += progressRewardValues[progressLevel];
			GameManager.ForCheckGold += progressRewardValues[progressLevel];
			PlayerData.SaveProfile(GameManager.ProfileID);
			break;
			case RewardEnum.SCREW:
			GameManager.Screws += progressRewardValues[progressLevel];
			PlayerData.SaveProfile(GameManager.ProfileID);
			break;
			case RewardEnum.TANK:
			int prefix = progressRewardValues[progressLevel] / 100;
			int number = progressRewardValues[progressLevel] % 100;
			int token = GameManager.GetTokenForTank(prefix, number);
			token += timeMultiplier;
			GameManager.SetTokenForTank(prefix, number, token);
			break;
		}

		// increase medal
		if (progressLevel == 3) {
			GameManager.MedalCount++;
			PlayerData.SaveMedal();
			TotalProgressManager.GainProgress(1000);
		}
		
		claimedBonuses[progressLevel] = true;
		PlayerData.SetClaimedStatus(eventID, progressLevel, GameManager.ProfileID);
	}

	//specific event
	public void OnKillStreak () {
		specifiedEvent.OnKillStreak();
	}
	
	public void OnEnemyKill () {
		specifiedEvent.OnEnemyKill ();
	}

	public void OnEnemyKill (int tankNumber, int tankUpgrade) {
		specifiedEvent.OnEnemyKill (tankNumber, tankUpgrade);
	}
	
	public void OnDodge () {
		specifiedEvent.OnDodge ();
	}
	
	public void OnDodgeDrop () {
		specifiedEvent.OnDodgeDrop ();
	}
	
	public void OnDodgeStreak () {
		specifiedEvent.OnDodgeStreak();
	}
	
	public void OnMeterTravelled (float amount) {
		specifiedEvent.OnMeterTravelled (amount);
	}
	
	public void OnGoldCollected (int amount) {
		specifiedEvent.OnGoldCollected (amount);
	}
	
	public void OnScrewCollected (int amount) {
		specifiedEvent.OnScrewCollected (amount);
	}
	
	public void OnNitroUsed () {
		specifiedEvent.OnNitroUsed ();
	}

	public void OnReachedGoalLine (Car car) {
		specifiedEvent.OnReachedGoalLine(car);
	}
	
	public void OnFinish (Car car, int rank, bool winByKill) {
		specifiedEvent.OnFinish (car, rank, winByKill);

		// Only the local player's car commits the score.
		if (car.IsMine()) {
			CommitScore();
		}
	}

	public void OnFinishDeathmatch (int playerRank) {
		specifiedEvent.OnFinishDeathmatch (playerRank);
		CommitScore();
	}
	
	public string GetEventCountdownString () {
		TimeSpan tmpTimeSpan = endDate - GameManager.CurrentParseTime;
		
		// if remaining time is lonfer than 1 day...
		if (tmpTimeSpan.TotalDays > 1) {
			// just show number of remaining days
			return Mathf.RoundToInt((float)tmpTimeSpan.TotalDays) + " days";
		} else {
			// show remaining in detail
			string tmpCountdownString = tmpTimeSpan.ToString();
			
			// trim milisecond off
			int secondIndex = tmpCountdownString.IndexOf('.');
			if (secondIndex > 0) {
				tmpCountdownString = tmpCountdownString.Substring(0, secondIndex);
			}
			
			return tmpCountdownString;
		}
	}
	
	public string GetEventProgressLabel () {
		return eventProgressLabel + ": " + eventScore;
	}
	
	public float ProgressPercent () {
		float result = 0;
		
		int numReachedGoal = 0;
		
		// Each goal strictly exceeded adds 25 percent.
		for (int i = 0; i < goals.Length; i++) {
			if (eventScore > goals[i]) {
				result += 25f;
				numReachedGoal++;
			}
		}
		
		if (result >= 100) {
			return 100;
		}
		
		int prevGoal = 0;
		if (numReachedGoal > 0) {
			prevGoal = goals[numReachedGoal - 1];
		}
		int currentGoal = goals[numReachedGoal];
		
		int progressBetween = currentGoal - prevGoal;
		int myPoint = eventScore - prevGoal;
		
		// Adds integer progress toward the next goal, quartered: with goals 100 and 200 and score
		// 150, 25 + 50 * 100 / 100 / 4 = 25 + 12 = 37.
		result += myPoint * 100 / progressBetween / 4;
		
		return result;
	}
	
	public int CurrentProgressLevel () {
		// Returns the highest goal index reached or passed, or -1 if none; reaching a goal exactly
		// counts here, unlike in ProgressPercent.
		for (int i = goals.Length - 1; i >= 0; i--) {
			if (eventScore >= goals[i]) {
				return i;
			}
		}
		
		return -1;
	}
	
	public int NextProgressLevel () {
		// Same scan as CurrentProgressLevel, but returns 0 instead of -1 when no goal is reached.
		for (int i = goals.Length - 1; i >= 0; i--) {
			if (eventScore >= goals[i]) {
				return i;
			}
		}
		
		return 0;
	}
	
	public void EnterEvent () {
		// Difficulty follows the progress level clamped to 1..4, so levels -1 and 0 both give 1.
		GameManager.Difficulty = CurrentProgressLevel ();
		
		if (GameManager.Difficulty < 1) {
			GameManager.Difficulty = 1;
		} else if (GameManager.Difficulty > 4) {
			GameManager.Difficulty = 4;
		}
		
		EventManager.IsPlayingInEvent = true;
		
		ShowRoomManager.selectedTankIndex = 2;
		ShowRoomManager.zAngleShowing = 136;
		GameManager.ClearProfile();
		GameManager.SettingDataGame(false);
		PlayerData.LoadProfile(PlayerData.GetCurrentProfile());

		// Deathmatch events also set the map index and death map flag before the scene loads.
		if (eventGameMode == GAME_MODE.DEATHMATCH) {
			GameManager.CurrentMapIndex = 12;
			GameManager.IsDeathMap = true;
		}
		GameManager.LoadScene(2);
	}
}
