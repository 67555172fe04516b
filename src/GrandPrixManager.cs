/*
 * Holds the state of a grand prix run in one scene instance, reached through static properties
 * that read the object Awake stored. Every accessor therefore needs that Awake to have run. After
 * each race, SetCurrentTrackRanking awards points by finishing place and recomputes the overall
 * ranks. EndMatch or EndMatchPlatium then advances the map index and either loads the next map
 * through LoadNextMap or, after the last map, launches the podium for the top three. The platinum
 * path skips scoring and instead grants screws for a podium place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GrandPrixManager : MonoBehaviour {
    public static GrandPrixManager staticScript;
    /// <summary>
    /// Points by finishing place: first earns 9, second 6, third 3, fourth 1 and fifth 0.
    /// </summary>
    public static int[] scoreAwards = { 9, 6, 3, 1, 0 };

    private bool isGrandPrix;
    private bool isGrandPrixPlatium;
    private int starGrandPlatium = 0;
    private int currentMapIndex = 0;
    private int[] tankTypeList;   // TankType as Int. Index 0,n-1 == Friend. Index n-n,n == Enemy
    int[] mapList = new int[5];
    private int[] _upgradeList; // 0 = HP; 1 = Speed; 2 = Damage
    private int[] lastRanks = { 1, 2, 3, 4, 5 }; // Last rank obtained
    private int[] grandRanks = { 1, 2, 3, 4, 5 }; //Grand rank obtained
    private int[] grandScores = { 0, 0, 0, 0, 0 }; // Store scores of each player (default: 0)
    private int grandScoreForShare;
    private string[] racersName;
    /// <summary>
    /// Holds one entry per map, and all entries start at -1. CheckAchievementPerfectWin passes only
    /// when every entry is 0.
    /// </summary>
    private int[] playerWinPerMap = {-1,-1,-1,-1,-1}; 

    public static int[] MapList
    {
        get{ return staticScript.mapList;}
        set{ staticScript.mapList = value;}
    }

    public static bool IsGrandPrix
    {
        get{ return staticScript.isGrandPrix;}
        set{ staticScript.isGrandPrix = value;}
    }

    public static bool IsGrandPrixPlatium
    {
        get{ return staticScript.isGrandPrixPlatium;}
        set{ staticScript.isGrandPrixPlatium = value;}
    }


    public static int StarGrandPlatium
    {
        get{ return staticScript.starGrandPlatium;}
        set{ staticScript.starGrandPlatium = value;}
    }

    public static int CurrentMapIndex
    {
        get{ return staticScript.currentMapIndex;}
        set{ staticScript.currentMapIndex = value;}
    }

    public static int[] TankTypeList
    {
        get{ return staticScript.tankTypeList;}
        set{ staticScript.tankTypeList = value;}
    }

    public static int[] UpgradeList
    {
        get{ return staticScript._upgradeList;}
        set{ staticScript._upgradeList = value;}
    }

    public static int[] LastRanks
    {
        get
        {
            return staticScript.lastRanks;
        }
        // Keeps the new array even when a value lies outside 1 to 5, and only logs an error.
        // Writing a single element through the getter, as SetCurrentTrackRanking does, skips this
        // check.
        set
        {
            staticScript.lastRanks = value;

            for (int i = 0; i < LastRanks.Length; i++)
            {

                if (LastRanks[i] <= 0 || LastRanks[i] >= 6)
                {
                    Debug.LogError("Wrong last rank");
                }
            }
        }
    }

    public static int[] GrandRanks
    {
        get{ return staticScript.grandRanks;}
        set{ staticScript.grandRanks = value;}
    }

    public static int[] GrandScores
    {
        get{ return staticScript.grandScores;}
        set{ staticScript.grandScores = value;}
    }

    public static int GrandScoreForShare
    {
        get{ return staticScript.grandScoreForShare;}
        set{ staticScript.grandScoreForShare = value;}
    }

    public static string[] RacersName
    {
        get{ return staticScript.racersName;}
        set{ staticScript.racersName = value;}
    }

    public static int[] PlayerWinPerMap
    {
        get{ return staticScript.playerWinPerMap;}
        set{ staticScript.playerWinPerMap = value;}
    }

    void Awake()
    {
        Debug.Log(this.gameObject.name);
        staticScript = this;
    }

    public static void SetCurrentTrackRanking() // this function is executed when a map is finished
    {
        Debug.Log("GameModel.ResultCar.Count: " + GameModel.ResultCar.Count);
        for (int i = 0; i < GameModel.ResultCar.Count; i++) // Award scores to 5 first rankers
        {
            // Stores each side's 1-based place, the rank PlaceTanks reads for the next grid.
            LastRanks[GameModel.ResultCar[i].carController.ownerSide] = i + 1;
            // Results are indexed by place, so there can be at most five, one per scoreAwards
            // entry.
            GrandScores[GameModel.ResultCar[i].carController.ownerSide] += scoreAwards[i];
        }

        // Sorting copy of grand scores
        List<int> temp = new List<int>(GrandScores);
        List<int> tempScores = new List<int>(GrandScores);
        // Finds each side's 0-based place by counting the sides with a higher score plus the tied
        // sides with a lower index, so ties go to the lower side. With scores {9,6,9,1,3}, side 0
        // is first, side 2 is second, side 1 third, side 4 fourth and side 3 fifth.
        for (int x = 0; x < GrandScores.Length; x++)
        {
            int lower = 0;
            for (int y = 0; y < temp.Count; y++)
            {
                if (GrandScores[x] < temp[y])
                {
                    lower++;
                }
                else if (GrandScores[x] == temp[y] && x > y)
                {
                    lower++;
                }
            }
            tempScores[lower] = x;
        }

        // Turns the place-to-side list into side-to-rank, so the example above gives GrandRanks
        // {1,3,2,5,4}.
        for (int x = 0; x < tempScores.Count; x++)
        {
            int index = tempScores[x];
            GrandRanks[index] = x + 1;
        }
    }

    public static void LoadNextMap()
    {
        int index = MapList[CurrentMapIndex];

        // Map ids 1 to 6 load scenes 4 to 9, three more than the id; any other id loads nothing.
        switch (index)
        {
            case 1:
                GameManager.LoadScene(4);
                break;
            case 2:
                GameManager.LoadScene(5);
                break;
            case 3:
                GameManager.LoadScene(6);
                break;
            case 4:
                GameManager.LoadScene(7);
                break;
            case 5:
                GameManager.LoadScene(8);
                break;
            case 6:
                GameManager.LoadScene(9);
                break;
        }
    }

    public static void EndMatch()
    {
        // Adds the player's race score before advancing, so the final race is counted in the
        // shared total.
        GrandScoreForShare += GameModel.ScoreByCar(GameModel.PlayerCar);
        CurrentMapIndex++;
        // Reaching MapList.Length (five for the default list) ends the grand prix instead of
        // loading another map.
        if (CurrentMapIndex == MapList.Length)
        {
            //Evaluate Grand Prix Achievements
            if (GameModel.IsGrandPrix)
            {
                if (CheckAchievementPerfectWin())
                {
                    GameModel.OnGrandPrixPerfectWin();
                }
            }

            Logs.LogFinishGrandPrix();
            GamePresentation.IsShowAwardGrandPrix = true;

           
            // SortedSideByCurrentRank must hold at least three sides to fill the podium.
            PodiumManager.LaunchAwards(GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[0]], GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[1]],
                                       GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[2]]);


        }
        else
        {

            Logs.LogGrandPrixProgress(CurrentMapIndex);
            LoadNextMap();
        }
    }
	
	public static void EndMatchPlatium()
	{
		// Follows the same flow as EndMatch, but without the share score, logs or achievement
		// check. Gifts are decided after the podium launches.
		CurrentMapIndex++;
		if (CurrentMapIndex == MapList.Length)
		{			
			GamePresentation.IsShowAwardGrandPrix = true;
			PodiumManager.LaunchAwards(GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[0]], GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[1]],
			                           GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[2]]);
			
			checkGiftGrandPlatium();
		}
		else
		{
			LoadNextMap();
		}
	}

    public static void ResetOldData() // Executed when player chose to open Platinum Map from MapScreen UI
    {
        // Five zero scores and ranks 1 to 5 in side order, matching the field defaults.
        GrandScores = new int[5];
        GrandRanks = new int[5] { 1, 2, 3, 4, 5 };
    }
	
	public static void checkGiftGrandPlatium()
	{
		// Compares car numbers with the top three podium sides. First place adds and saves a star
		// and 30 screws, second gets 20, third gets 10, and lower places get nothing.
		if(GameModel.PlayerCar.carNumber == GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[0]].carNumber)
		{
		   StarGrandPlatium++;
		   PlayerData.SetStarGrandPlatium(StarGrandPlatium);
		   RewardScrew(30, 5f);
		   TransactionLog.AddScrewAction(TransactionAction.RewardGP, 30);
		}
		else if(GameModel.PlayerCar.carNumber == GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[1]].carNumber)
		{
			RewardScrew(20, 5f);
			TransactionLog.AddScrewAction(TransactionAction.RewardGP, 20);
		}
		else if(GameModel.PlayerCar.carNumber == GameModel.AllCars[GamePresentation.SortedSideByCurrentRank[2]].carNumber)
		{	
		   RewardScrew(10, 5f);
			TransactionLog.AddScrewAction(TransactionAction.RewardGP, 10);
		}
	}


    public static void RewardScrew(int amount, float duration)
    {
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold);
        // Added straight to the stored total; the floating text below is only a display.
        GameManager.Screws += amount;

        Transform carTransform = GameModel.PlayerCar.transform;
        // Spawns the text half a unit up and forward of the car and 0.4 to its left.
        GameObject textGO = EffectManager.ShowEffect(GraphicalEffect.PumkinItemHit, carTransform.position + carTransform.up * 0.5f - carTransform.right * 0.4f + carTransform.forward * 0.5f, 1f);
        textGO.transform.forward = CameraControl.ParentCamera.forward;
        textGO.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        textGO.GetComponent<TextMesh>().text = "+" + amount + " screw";

        Utility.PunchText(textGO, duration);
    }
	
	public static bool CheckAchievementPerfectWin()
	{
		for(int i=0;i < PlayerWinPerMap.Length; i++)
		{
			// An empty list passes; any entry other than 0, including the default -1, fails.
			if(PlayerWinPerMap[i] != 0 )
			{
				return false; 
			}
		}
		
		return true;
	}
}
