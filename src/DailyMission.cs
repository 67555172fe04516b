/*
 * Holds one daily mission. Init parses key/value lines into per-difficulty arrays for goal, reward
 * and stars, then attaches a mission-specific script chosen by ID, and every game event method at
 * the bottom is forwarded to that script. Progress grows through IncreaseScore, is stored under
 * per-mission keys by SaveProgress and restored by LoadProgress, and ClaimReward pays gold or
 * screws plus a chance of a tank token. Init must run before LoadProgress or SetDifficulty, since
 * both index the arrays it fills and use missionID in keys. Every per-difficulty array is indexed
 * by difficulty, so difficulty must stay within the parsed lengths.
 */
using UnityEngine;

public class DailyMission
{
	/// <summary>
	/// Receives every forwarded game event; it is created in SetDailyMissionScript with its parent
	/// set to this mission.
	/// </summary>
	private SpecificDailyMission specificScript;
	public int missionID;
	public string missionName;
	public int difficulty;
	int[] starsByDifficulty;
	/// <summary>
	/// Stars for the current difficulty; the same value scales the total progress granted in
	/// ClaimReward.
	/// </summary>
	public int Stars
	{
		get
		{
			return starsByDifficulty[difficulty];
		}
	}

	private string _description;	// description loaded directly from file
	public string MissionDescription
	{
		get 
		{
			return this._description;
		}
	}
	int[] progressByDifficulty;				// score goal, loaded directly from file
	int currentProgress;				// current score progressed this time
	int rewardProgress;
	int[] goldRewardByDifficulty;				// amount of gold reward to add after reaching a goal
	int[] screwRewardByDifficulty;			// amount of screw reward to add after reaching a goal
	
	
	private bool _hasClaimedReward;			// whether reward has been collected by the player
	public bool HasClaimedReward
	{
		get
		{
			return this._hasClaimedReward;
		}
	}
	private bool hasReachedGoal;
	
	/// <summary>
	/// Adds to progress and saves at once. When the new total reaches the goal, hasReachedGoal is
	/// latched and a notification is shown, passing one less than the star count. From then on,
	/// further calls and ResetScore change nothing.
	/// </summary>
	public void IncreaseScore (int additionalProgress) 
	{
		if (!hasReachedGoal)
		{ 
			currentProgress += additionalProgress;
			SaveProgress();
			if (currentProgress >= progressByDifficulty[difficulty])
			{
				hasReachedGoal = true;
				GameManager.ShowRightSideNotification (_description, 3f, 
					starsByDifficulty [difficulty] - 1);
			}
		}
	}
	
	/// <summary>
	/// Has no effect once the goal has been reached, so a completed mission keeps its progress.
	/// </summary>
	public void ResetScore ()
	{
		if (!hasReachedGoal)
		{
			currentProgress = 0;
			SaveProgress();
		}
	}
	
	/// <summary>
	/// True only when the goal is met and the reward is still unclaimed.
	/// </summary>
	public bool CanClaimedReward ()
	{
		return currentProgress >= progressByDifficulty[difficulty] && !_hasClaimedReward;
	}
	
	/// <summary>
	/// Does not check CanClaimedReward itself, so callers must gate it. A mission pays either gold
	/// or screws: a positive gold entry wins and is added to both Gold and ForCheckGold.
	/// </summary>
	public void ClaimReward ()
	{
		_hasClaimedReward = true;
		if(goldRewardByDifficulty[difficulty] > 0)
		{
			GameManager.Gold += goldRewardByDifficulty[difficulty];
			GameManager.ForCheckGold += goldRewardByDifficulty[difficulty];
		}
		else
		{
			GameManager.Screws += screwRewardByDifficulty[difficulty];
		}
		
		// Bonus token roll: the int overload of Random.Range excludes its maximum, so the tank
		// index falls in 1 to length-1 and index 0 is never picked; the upgrade index is chosen
		// the same way. A token is added only where requireTokensToBuy is true for that pair, e.g.
		// tank 3, upgrade 5 shows T305.
		int tankNumberLength = Common.requireTokensToBuy.Length;
		int tankNumber = Random.Range(1, tankNumberLength);
		
		int tankUpgradeLength = Common.requireTokensToBuy[tankNumber].Length;
		int tankUpgrade = Random.Range(1, tankUpgradeLength);
		
		if(Common.requireTokensToBuy[tankNumber][tankUpgrade])
		{
			int carToken = GameManager.GetTokenForTank(tankNumber, tankUpgrade);
			carToken++;
			GameManager.SetTokenForTank(tankNumber, tankUpgrade, carToken);
			
			GameManager.ShowPopup(string.Format("Lucky!!! You have been rewarded a token <color=white>T{0}{1:00}</color>", 
												tankNumber, tankUpgrade));
		}
		
		// Mission keys are saved with the claimed flag before the profile. Total progress then
		// grows by 100000*Stars/1000, which is 100 per star, e.g. 3 stars give 300.
		SaveProgress();
		PlayerData.SaveProfile(GameManager.ProfileID);
		TotalProgressManager.GainProgress( ( 100000 * Stars ) / 1000 );
	}
	
	public int GetGoal ()
	{
		return progressByDifficulty[difficulty];
	}
	
	/// <summary>
	/// Integer division truncates: 37 of a 50 goal gives 74.
	/// </summary>
	public int GetProgressPercent ()
	{
		return currentProgress * 100 / progressByDifficulty[difficulty];
	}
	
	public int GetRewardValue ()
	{
		if(goldRewardByDifficulty[difficulty] > 0)
		{
			return goldRewardByDifficulty[difficulty];
		}
		else
		{
			return screwRewardByDifficulty[difficulty];
		}
	}
	
	public bool IsScrewReward()
	{
		if(goldRewardByDifficulty[difficulty] > 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Fills the {value_variable} placeholder in the description with the goal of the new
	/// difficulty. The result is written back into _description, so once it is filled the
	/// placeholder is gone for any later call.
	/// </summary>
	public void SetDifficulty(int newDifficulty)
	{
		this.difficulty = newDifficulty;
		this._description = this._description.Replace ("{value_variable}", 
			progressByDifficulty[difficulty].ToString ());
	}
	
	/// <summary>
	/// False only while the goal is met and the reward is still unclaimed.
	/// </summary>
	public bool ShouldTrackForMission()
	{
		return this._hasClaimedReward || !CanClaimedReward();
	}
	
	/// <summary>
	/// Each entry is Key:::Value; a null entry ends parsing and unknown keys are ignored. Goal,
	/// Reward and Star hold one value per difficulty separated by |||, e.g. Goal:::10|||20|||30
	/// gives goals 10, 20 and 30. The mission script is attached last, once missionID is known.
	/// </summary>
	public void Init(string[] missionDetails)
	{
		for (int i = 0; i < missionDetails.Length; i++) {
			if (missionDetails[i] == null) {
				break;
			}
			string[] tokenizedLine = missionDetails[i].Split(new string[1] { ":::" }, System.StringSplitOptions.RemoveEmptyEntries);
			switch (tokenizedLine[0])
			{
			case "ID":
				missionID = int.Parse(tokenizedLine[1]);
				break;
			case "Name":
				missionName = tokenizedLine[1];
				break;
			case "Description":
				_description = tokenizedLine[1];
				break;
			case "Goal":
				string[] goalValues = tokenizedLine[1].Split(new string[1] { "|||" }, System.StringSplitOptions.RemoveEmptyEntries);
				progressByDifficulty = new int[goalValues.Length];
				for (int j = 0; j < goalValues.Length; j++)
				{
					progressByDifficulty[j] = int.Parse(goalValues[j]);
				}
				break;
			case "Reward":
				string[] rewardValues = tokenizedLine[1].Split(new string[1] { "|||" }, System.StringSplitOptions.RemoveEmptyEntries);
				goldRewardByDifficulty = new int[rewardValues.Length];
				screwRewardByDifficulty = new int[rewardValues.Length];
				for (int k = 0; k < rewardValues.Length; k++)
				{
					// An entry starting with GOLD is read as gold after those four characters,
					// e.g. GOLD100 gives 100 gold and 0 screws. Any other entry skips its first
					// five characters and is read as screws.
					if (rewardValues[k].StartsWith("GOLD"))
					{
						goldRewardByDifficulty[k] = int.Parse(rewardValues[k].Substring(4));
						screwRewardByDifficulty[k] = 0;
					}
					else
					{
						goldRewardByDifficulty[k] = 0;
						screwRewardByDifficulty[k] = int.Parse(rewardValues[k].Substring(5));
					}
				}
				break;
			case "Star":
				string[] starValues = tokenizedLine[1].Split(new string[1] { "|||" }, System.StringSplitOptions.RemoveEmptyEntries);
				starsByDifficulty = new int[starValues.Length];
				for (int l = 0; l < starValues.Length; l++)
				{
					starsByDifficulty[l] = int.Parse(starValues[l]);
				}
				break;
			}
		}
		
		SetDailyMissionScript();
	}
	
	/// <summary>
	/// IDs 1 to 27 get their own script class, and any other ID falls back to the base
	/// SpecificDailyMission. parent is assigned before the script's Init runs.
	/// </summary>
	private void SetDailyMissionScript()
	{
		switch(missionID)
		{
		case 1:
			specificScript = new dailyMission001();
			break;
		case 2:
			specificScript = new dailyMission002();
			break;
		case 3:
			specificScript = new dailyMission003();
			break;
		case 4:
			specificScript = new dailyMission004();
			break;
		case 5:
			specificScript = new dailyMission005();
			break;
		case 6:
			specificScript = new dailyMission006();
			break;
		case 7:
			specificScript = new dailyMission007();
			break;
		case 8:
			specificScript = new dailyMission008();
			break;
		case 9:
			specificScript = new dailyMission009();
			break;
		case 10:
			specificScript = new dailyMission010();
			break;
		case 11:
			specificScript = new dailyMission011();
			break;
		case 12:
			specificScript = new dailyMission012();
			break;
		case 13:
			specificScript = new dailyMission013();
			break;
		case 14:
			specificScript = new dailyMission014();
			break;
		case 15:
			specificScript = new dailyMission015();
			break;
		case 16:
			specificScript = new dailyMission016();
			break;
		case 17:
			specificScript = new dailyMission017();
			break;
		case 18:
			specificScript = new dailyMission018();
			break;
		case 19:
			specificScript = new dailyMission019();
			break;
		case 20:
			specificScript = new dailyMission020();
			break;
		case 21:
			specificScript = new dailyMission021();
			break;
		case 22:
			specificScript = new dailyMission022();
			break;
		case 23:
			specificScript = new dailyMission023();
			break;
		case 24:
			specificScript = new dailyMission024();
			break;
		case 25:
			specificScript = new dailyMission025();
			break;
		case 26:
			specificScript = new dailyMission026();
			break;
		case 27:
			specificScript = new dailyMission027();
			break;
		default:
			specificScript = new SpecificDailyMission();
			break;
		}
		
		specificScript.parent = this;
		specificScript.Init ();
	}
	
	public string GetProgressLabel()
	{
		return this.currentProgress + "/" + this.progressByDifficulty[this.difficulty];
	}
	
	/// <summary>
	/// Writes the claimed flag, difficulty and progress under keys of the form
	/// MISSION_&lt;id&gt;_CLAIMED, _DIFFICULTY and _PROGRESS.
	/// </summary>
	public void SaveProgress()
	{
		if (this._hasClaimedReward) {
			EncryptedPlayerPrefs.SetInt ("MISSION_" + missionID + "_CLAIMED", 1);
		}else{
			EncryptedPlayerPrefs.SetInt ("MISSION_" + missionID + "_CLAIMED", 0);
		}
		EncryptedPlayerPrefs.SetInt ("MISSION_" + missionID + "_DIFFICULTY", this.difficulty);
		EncryptedPlayerPrefs.SetInt ("MISSION_" + missionID + "_PROGRESS", this.currentProgress);
	}
	
	/// <summary>
	/// Difficulty is restored through SetDifficulty before progress is compared, because the goal
	/// check indexes by difficulty and the description placeholder is filled there. Stored progress
	/// at or above the goal re-latches hasReachedGoal, so IncreaseScore and ResetScore stay inert.
	/// </summary>
	public void LoadProgress()
	{
		this._hasClaimedReward = EncryptedPlayerPrefs.GetInt ("MISSION_" + missionID + "_CLAIMED") == 1;
		this.SetDifficulty ( EncryptedPlayerPrefs.GetInt ("MISSION_" + missionID + "_DIFFICULTY"));
		this.currentProgress = EncryptedPlayerPrefs.GetInt ("MISSION_" + missionID + "_PROGRESS");
		if (this.currentProgress >= this.progressByDifficulty [this.difficulty]) {
			this.hasReachedGoal = true;
		}
	}
	
	/// <summary>
	/// Removes the stored difficulty and progress; the claimed key is left in place.
	/// </summary>
	public void ClearProgress()
	{
		EncryptedPlayerPrefs.DeleteKey ("MISSION_" + missionID + "_DIFFICULTY");
		EncryptedPlayerPrefs.DeleteKey ("MISSION_" + missionID + "_PROGRESS");
		
	}
	
	/// <summary>
	/// The event methods from here on pass each call unchanged to the mission script chosen in
	/// SetDailyMissionScript.
	/// </summary>
	public void OnKillStreak()
	{
		specificScript.OnKillStreak();
	}
	
	public void OnEnemyKill()
	{
		specificScript.OnEnemyKill ();
	}
	
	public void OnEnemyKill(int tankNumber, int tankUpgrade)
	{
		specificScript.OnEnemyKill (tankNumber, tankUpgrade);
	}
	
	public void OnDodge()
	{
		specificScript.OnDodge ();
	}
	
	public void OnDodgeDrop()
	{
		specificScript.OnDodgeDrop ();
	}
	
	public void OnDodgeStreak()
	{
		this.specificScript.OnDodgeStreak ();
	}
	
	public void OnMeterTravelled(float amount)
	{
		this.specificScript.OnMeterTravelled (amount);
	}
	
	public void OnGoldCollected(int amount)
	{
		this.specificScript.OnGoldCollected (amount);
	}
	
	public void OnScrewCollected(int amount)
	{
		this.specificScript.OnScrewCollected (amount);
	}
	
	public void OnNitroUsed()
	{
		this.specificScript.OnNitroUsed ();
	}
	
	public void OnReachedGoalLine(Car car)
	{
		specificScript.OnReachedGoalLine(car);
	}
	
	public void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
	{
		this.specificScript.OnFinish (car, rank, winByKill, matchTime, mapIndex);
	}
	
	public void OnFinishDeathmatch(int playerRank)
	{
		this.specificScript.OnFinishDeathmatch (playerRank);
	}
	
	public void OnGrandPrixPerfectWin()
	{
		this.specificScript.OnGrandPrixPerfectWin ();
	}
	public void OnPeacefulWin()
	{
		this.specificScript.OnPeacefulWin();
	}
	public void OnDestroyAll ()
	{
		specificScript.OnDestroyAll ();
	}
	
	/// <summary>
	/// Forwarded under a different name, OnKillUsingSkillForm.
	/// </summary>
	public void OnKilledBySkillForm(SkillForm skillForm)
	{
		specificScript.OnKillUsingSkillForm(skillForm);
	}
}
