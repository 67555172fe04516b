/*
 * Persists a player's game state in Unity PlayerPrefs, mostly through EncryptedPlayerPrefs, by
 * flattening static GameManager fields into delimited strings and parsing them back. SaveProfile
 * and LoadProfile drive the main path: each writes or reads a master string plus several side keys
 * through helper pairs whose formats mirror each other. Many keys are built from
 * GameManager.ProfileID or the profile name, so that value must be set before these calls. Awake
 * must run first because it gives EncryptedPlayerPrefs its key array. Other static methods keep
 * purchase-verification queues, transaction logs, best times, win lists, events and simple device
 * flags.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the running instance.
    /// </summary>
    private static PlayerData staticScript;

	public PlayerData ()
	{
	}

    /// <summary>
    /// Runs before Start, so the key array is in place before Start makes its first
    /// EncryptedPlayerPrefs call.
    /// </summary>
    void Awake()
    {
		Debug.Log(DateTime.Now.ToString("hh:mm:ss"));
        staticScript = this;
	    InitEncryptedPlayerPref();
    }

    void Start()
    {
		// Init mult-trial file
		if (EncryptedPlayerPrefs.GetInt ("trial_multi_notinited", 1) == 1) {
			for (int i=1; i<=10; i++) {
				for (int j=0; j<=10; j++) {
					SetMultiplayTrialUsed(i, j, 0);
				}
			}
			EncryptedPlayerPrefs.SetInt ("trial_multi_notinited", 0);
		}
				
		// Runs on every start, whether or not the block above ran, so each of the same 110
		// counters reads 0 after Start. GetMultiplayTrialUsed's 9999 default therefore never
		// applies to these pairs.
		for (int i=1; i<=10; i++) {
			for (int j=0; j<=10; j++) {
				SetMultiplayTrialUsed(i, j, 0);
			}
		}
    }

    /// <summary>
    /// Supplies the key strings that EncryptedPlayerPrefs works with. Every encrypted read or write
    /// in this class depends on this having run, which Awake does.
    /// </summary>
    private void InitEncryptedPlayerPref()
    {
        EncryptedPlayerPrefs.keys = new string[]
        {
       "KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5",
      
        };
    }

		
    /// <summary>
    /// Checks the plain, unencrypted PlayerPrefs entry named after the profile. A missing key and a
    /// stored empty string both count as no profile, because GetString returns an empty string for
    /// a missing key.
    /// </summary>
    public static bool IsProfileExisted(string profileName)
    {
        if (PlayerPrefs.GetString(profileName) == string.Empty)
            return false;
        return true;
    }

    /// <summary>
    /// Registers the name in the plain ListProfile index, then writes the master string and the
    /// side keys. Master layout is gold---screws;;;tanks;;;winCounts;;;tutorialFlag;;;highscores.
    /// Example: Gold 500, Screws 20, one tank 1 with weapon 2 and unlock value 3, wins [4,0],
    /// tutorial seen and no highscores give 500---20;;;1...2...3---;;;4---0---;;;True;;;.
    /// </summary>
    public static void SaveProfile(string profileName)
    {
       

        // For the first profile the index is just its name. Later names are appended after ;;;
        // only when GetListProfile does not already contain them, so saving the same profile twice
        // keeps a single entry.
        if (!PlayerPrefs.HasKey("ListProfile"))
        {
            PlayerPrefs.SetString("ListProfile", profileName);
        }
        else
        {
            List<string> profileList = GetListProfile();
            if (!profileList.Contains(profileName))
            {
                string s = PlayerPrefs.GetString("ListProfile");
                PlayerPrefs.SetString("ListProfile", s + ";;;" + profileName);
            }
        }
        
        // The achievement counters are keyed by the profileName argument, while the master string
        // below is keyed by GameManager.ProfileID.
        SaveProfileAboutAchievement(profileName);
        string allPlayerData = GameManager.Gold + "---" + GameManager.Screws;
        allPlayerData += ";;;" + GetAllTankString();
        allPlayerData += ";;;" + GetWinNumberOfMapString();
        allPlayerData += ";;;" + GameManager.WasViewTutorial;
        allPlayerData += ";;;" + GetAllHighscoreString();
        Debug.Log(GameManager.WasViewTutorial);

			EncryptedPlayerPrefs.SetString (GameManager.ProfileID, allPlayerData);
          
        // The trial, star, token and stat keys use profileName; SaveMedal uses
        // GameManager.ProfileID.
        SaveProfileTrialTank(profileName);
        SaveProfileStarNumberForMap(profileName);
        SaveProfileTankTokens(profileName); 
        SaveMedal();
        SaveProfileTankStat(profileName);

        // Check Ad disabled
        if(!GameManager.IsAdEnabled)
        {
            // Only the disabled state is recorded. When ads are enabled the key is left as it was,
            // so a 1 stored earlier stays.
            EncryptedPlayerPrefs.SetInt("AdDisabled",1);
        }
    }

    /// <summary>
    /// Each log is one string per profile ID under the tlog suffix. A save replaces the whole
    /// previous log rather than appending to it.
    /// </summary>
    public static void SaveTransactionLog(string transactionLog)
    {
        EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "tlog", transactionLog);
    }

    public static string GetTransactionLog()
    {
        return EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "tlog");  
    }

    /// <summary>
    /// Same scheme as the transaction log, but under the stlog suffix.
    /// </summary>
    public static void SaveScrewTransactionLog(string transactionLog)
    {
        EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "stlog", transactionLog);
    }

    public static string GetScrewTransactionLog()
    {
        return EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "stlog");
    }

    /// <summary>
    /// When isWaiting is 1, purchaseData is appended to the waiting queue; when it is 0, queued
    /// entries with the same orderId are removed. The flag is one value per profile and takes
    /// isWaiting as given, whatever else is still queued.
    /// </summary>
    public static void SaveWaitingVerifyPurchase(int isWaiting, string purchaseData)
    {
        EncryptedPlayerPrefs.SetInt(GameManager.ProfileID + "WaitingVerify", isWaiting);
        if (isWaiting == 0)
        {
            DeleteARowPurchaseDataWaiting(purchaseData);
        }
        else
        {
            SetPurchaseDataWaiting(purchaseData);                
        }


        // The order's own status is stored in plain PlayerPrefs under its orderId, and
        // GetWaitingOrderStatus reads it back. purchaseData must be JSON that parses to an object,
        // because of the cast to a dictionary.
        GooglePurchase gp = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purchaseData));
        PlayerPrefs.SetInt(gp.orderId, isWaiting);

    }

    /// <summary>
    /// Returns 0 when no flag has been written, so a fresh profile reports nothing waiting.
    /// </summary>
    public static int GetWaitingVerifyPurchase()
    {
        if(!EncryptedPlayerPrefs.HasKey(GameManager.ProfileID + "WaitingVerify"))
        {
            return 0;
        }
        return EncryptedPlayerPrefs.GetInt(GameManager.ProfileID + "WaitingVerify");
    }

    /// <summary>
    /// Rebuilds the queue without the entries whose parsed orderId equals this purchase's orderId,
    /// so the match is on orderId rather than on the raw text. Each kept entry is followed by ;;;.
    /// Example: a queue A;;;B in which B's orderId matches becomes A;;;. An empty result is still
    /// written, so HasKey stays true afterwards.
    /// </summary>
    public static void DeleteARowPurchaseDataWaiting(string _purchaseData)
    {
        GooglePurchase pur = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(_purchaseData));

        string[] waitingPurchases = GetPurchaseDatasWaiting();

        string newWaitingPurchases = string.Empty;

        for(int i = 0; i < waitingPurchases.Length; i ++)
        {
            string purData = waitingPurchases[i];

            GooglePurchase pur2 = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purData));

            Debug.Log(pur.orderId + " VS " + pur2.orderId);

            if(pur.orderId != pur2.orderId)
            {
                newWaitingPurchases += waitingPurchases[i] + ";;;";

            }

        }

        Debug.Log(newWaitingPurchases);

        EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "PurchaseDataWaiting", newWaitingPurchases);

    }

    /// <summary>
    /// Appends after ;;; when the key already exists. There is no duplicate check, so queuing the
    /// same purchase twice stores it twice, and a later DeleteARowPurchaseDataWaiting drops both
    /// copies.
    /// </summary>
    public static void SetPurchaseDataWaiting(string _purchaseData)
    {
        if (!EncryptedPlayerPrefs.HasKey(GameManager.ProfileID + "PurchaseDataWaiting"))
        {
            EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "PurchaseDataWaiting", _purchaseData);
        }
        else
        {
            string prePur = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "PurchaseDataWaiting");

            prePur = prePur + ";;;" + _purchaseData;

            EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "PurchaseDataWaiting", prePur);
        }
    }

    public static string[] GetPurchaseDatasWaiting()
    {
        if (!EncryptedPlayerPrefs.HasKey(GameManager.ProfileID + "PurchaseDataWaiting"))
        {
            return new string[0];
        }
        else
        {
            // Splitting on the characters of ;;; with empty pieces removed treats any run of
            // semicolons as one separator, so queued entries must not contain ';' themselves.
            return EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "PurchaseDataWaiting").Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);            
        }
    }

    /// <summary>
    /// Reads the per-order value written by SaveWaitingVerifyPurchase. It returns 0 both for
    /// unknown orders and for orders whose value was set to 0.
    /// </summary>
    public static int GetWaitingOrderStatus(string orderID)
    {

        if (PlayerPrefs.HasKey(orderID))
        {
            return PlayerPrefs.GetInt(orderID);
        }
        else
        {
            return 0;
        }

    }

    public static void DeleteWaitingOrderStatus(string orderID)
    {
        if (PlayerPrefs.HasKey(orderID))
        {
            PlayerPrefs.DeleteKey(orderID);
        }
    }

    public static void SaveConfirmVerifyPurchase(int isWaiting)
    {
        EncryptedPlayerPrefs.SetInt(GameManager.ProfileID + "ConfirmVerify", isWaiting);

    }

    /// <summary>
    /// A single per-profile flag that reads as 0 when unset. LoadProfile calls
    /// ConfirmVerifyPurchase when it reads 1.
    /// </summary>
    public static int GetConfirmVerifyPurchase()
    {
        if (!EncryptedPlayerPrefs.HasKey(GameManager.ProfileID + "ConfirmVerify"))
        {
            return 0;
        }
        return EncryptedPlayerPrefs.GetInt(GameManager.ProfileID + "ConfirmVerify");
    }

    /// <summary>
    /// Writes each map's win count followed by ---, so [3,0,7] gives 3---0---7---.
    /// LoadWinNumberOfMaps reads the values back by position.
    /// </summary>
    public static string GetWinNumberOfMapString()
    {
        string allWinNumberString = string.Empty;
        
        for (int i = 0; i < GameManager.WinNumberOfMaps.Length; i++)
        {
            allWinNumberString += (GameManager.WinNumberOfMaps[i] + "---");
        }
        
        Debug.Log("allWinNumberString: " + allWinNumberString);
        return allWinNumberString;
    }

    /// <summary>
    /// Returns an empty list when the index key is missing. A stored index A;;;B;;; yields [A, B].
    /// </summary>
    public static List<string> GetListProfile()
    {
        List<string> listProfile = new List<string>();
        if (PlayerPrefs.HasKey("ListProfile"))
        {
            string[] texts = PlayerPrefs.GetString("ListProfile").Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < texts.Length; i++)
            {
                listProfile.Add(texts[i]);
            }
        }

        return listProfile;

    }

    /// <summary>
    /// Does nothing unless the name is in the index. It removes the name, deletes the plain
    /// PlayerPrefs key of that name, rewrites the index with ;;; after each name, and points
    /// CurrentProfile at the first remaining profile, or at an empty string when none remain.
    /// Encrypted per-profile keys are not touched here.
    /// </summary>
    public static void DeleteProfile(string profileaName)
    {
        List<string> listProfile = GetListProfile();
        if (listProfile.Contains(profileaName))
        {


            listProfile.Remove(profileaName);

            if (PlayerPrefs.HasKey(profileaName))
            {
                PlayerPrefs.DeleteKey(profileaName);
            }
            Debug.Log("Xoa Thanh Cong");

            string newListProfile = string.Empty;
            for (int i = 0; i < listProfile.Count; i++)
            {
                newListProfile = newListProfile + listProfile[i] + ";;;";
            }

            PlayerPrefs.SetString("ListProfile", newListProfile);

            if (listProfile.Count > 0)
            {
                PlayerPrefs.SetString("CurrentProfile", listProfile[0]);
            }
            else
            {
                PlayerPrefs.SetString("CurrentProfile", string.Empty);
            }
        }
    }

    /// <summary>
    /// Order matters here. The master string fills UnlockedTanks before LoadProfileTrialTank runs,
    /// and that method's fallback builds strings from UnlockedTanks. Tank stats, CurrentProfile,
    /// upgrade indexes and achievements follow, then pending purchase verification and transaction
    /// logging start.
    /// </summary>
    public static void LoadProfile(string profileName)
    {
        // Used when no stored string exists: 0 gold, 0 screws, and tanks 1 to 5, each with weapon
        // 0 and unlock value 10000. Its empty trailing sections vanish on split, so it yields only
        // two sections and the optional blocks below are skipped.
        string defaultAllPlayerData = "0---0";
        defaultAllPlayerData += ";;;1...0...10000---";
        defaultAllPlayerData += "2...0...10000---";
        defaultAllPlayerData += "3...0...10000---";
        defaultAllPlayerData += "4...0...10000---";
        defaultAllPlayerData += "5...0...10000---";
        defaultAllPlayerData += ";;;";     // wash view tutorial

		string allPlayerData;
        	allPlayerData = EncryptedPlayerPrefs.GetString(profileName, defaultAllPlayerData);
        // Sections 0 and 1 are required. The Length checks below accept strings with fewer
        // sections and leave the matching GameManager fields as they were.
        string[] datas = allPlayerData.Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        string[] masterDatas = datas[0].Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        GameManager.Gold = int.Parse(masterDatas[0]);
        // ForCheckGold gets the same loaded value as Gold.
        GameManager.ForCheckGold = int.Parse(masterDatas[0]);

        // A master section that has no screw count loads as 0 screws.
        if (masterDatas.Length > 1)
        {
            GameManager.Screws = int.Parse(masterDatas[1]);
        }
        else
        {
            GameManager.Screws = 0;
        }


		// In the Windows editor the loaded screw count is replaced by 100000.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
            GameManager.Screws = 100000;
		}

        LoadAllTanksFromString(datas[1]);

        if (datas.Length > 2)
        {
            LoadWinNumberOfMaps(datas[2]);
        }

        if(datas.Length > 3)
        {
            // bool.Parse accepts the True or False text that SaveProfile's string concatenation
            // writes.
            GameManager.WasViewTutorial = bool.Parse(datas[3]);
        }

        if(datas.Length > 4)
        {
            LoadHighscoresFromString(datas[4]);            
        }

        LoadProfileAboutAchievent(profileName);
        LoadProfileTrialTank(profileName);
        LoadProfileStarNumberForMap(profileName);
        LoadProfileTankTokens(profileName);
        LoadMedal();
        LoadProfileTankStats(profileName);
        PlayerPrefs.SetString("CurrentProfile", profileName);
        ShowRoomManager.ResetUpgradeIndexes();
        AchievementHandler.Init();

        // When the waiting flag is 1, every queued purchase is sent again to PHPHandler together
        // with the device identifier.
        if(GetWaitingVerifyPurchase() == 1)
        {
            Debug.Log("Waiting Verify Purchase");
            string[] purchases = GetPurchaseDatasWaiting();

            for(int i = 0; i < purchases.Length; i ++)
            {
                Debug.Log("Continue: " + purchases[i]);

                PHPHandler.ContinueVerifyPurchase(SystemInfo.deviceUniqueIdentifier, purchases[i]);
            }
        }

        if(GetConfirmVerifyPurchase() == 1)
        {
            PHPHandler.ConfirmVerifyPurchase(SystemInfo.deviceUniqueIdentifier);
        }

        TransactionLog.StartLogging();
    }

    /// <summary>
    /// Returns an empty string when no profile has been selected.
    /// </summary>
    public static string GetCurrentProfile()
    {
        if (PlayerPrefs.HasKey("CurrentProfile"))
        {
            return PlayerPrefs.GetString("CurrentProfile", string.Empty);
        }
        return string.Empty;
    }

    /// <summary>
    /// Writes the shared HighscoreByAllUsers list as name...score--- pairs, under a key built only
    /// from mapID, not from the profile. Example: [(A,120),(B,90)] becomes A...120---B...90---.
    /// </summary>
    public static void SaveHighscoreByMap(int mapID)
    {
        string newHistoricRankData = string.Empty;
        for (int i = 0; i < GameManager.HighscoreByAllUsers.Count; i++)
        {
            string playerRank = GameManager.HighscoreByAllUsers[i].Key + "..." + GameManager.HighscoreByAllUsers[i].Value;
            newHistoricRankData += playerRank + "---";
        }

            EncryptedPlayerPrefs.SetString(mapID + "_Highscore", newHistoricRankData);  



    }

    /// <summary>
    /// Replaces HighscoreByAllUsers with the stored list, or with an empty list when the key is
    /// absent. Each entry splits on '.' characters into a name and a score, so names must not
    /// contain '.' or '-'.
    /// </summary>
    public static void LoadHighscoreByMap(int mapID)
    {
        string newHistoricRankData = string.Empty;

		string allRankData;
        	allRankData = EncryptedPlayerPrefs.GetString(mapID + "_Highscore", newHistoricRankData);
        string[] ranks = allRankData.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        GameManager.HighscoreByAllUsers = new List<KeyValuePair<string, int>>();
        for (int i = 0; i < ranks.Length; i++)
        {
            string[] rank = ranks[i].Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            KeyValuePair<string, int> playerRank = new KeyValuePair<string, int>(rank[0], int.Parse(rank[1]));
            GameManager.HighscoreByAllUsers.Add(playerRank);
        }


    }
    #region Save/Load Tanks

    /// <summary>
    /// Format is tankNo...currentWeapon...unlockedWeapon. Example: tank 2 with weapon 1 and unlock
    /// value 4 gives 2...1...4.
    /// </summary>
    private static string GetTankString(int tankNo)
    {
        string tankString = tankNo.ToString() + "...";
        tankString += GameManager.CurrentWeaponForTanks[tankNo].ToString() + "...";
        tankString += GameManager.UnlockedWeaponForTanks[tankNo];

        return tankString;
    }

    /// <summary>
    /// A stored 0 is written as 10000, so this string never carries 0. LoadTankUsedTrialFromString
    /// restores the number exactly as written.
    /// </summary>
    private static string GetTankUsedTrialString(int tankNo)
    {
        string tankString = tankNo.ToString() + "...";

        
        tankString += (GameManager.UsedTrialWeaponForTanks[tankNo] != 0 ? GameManager.UsedTrialWeaponForTanks[tankNo] : 10000);

        

        return tankString;
    }

    /// <summary>
    /// Uses the same 0-to-10000 substitution, and LoadTankTrialFromString applies it again when
    /// reading.
    /// </summary>
    private static string GetTankTrialString(int tankNo)
    {
        string tankString = tankNo.ToString() + "...";
        tankString += (GameManager.TrialWeaponForTanks[tankNo] != 0 ? GameManager.TrialWeaponForTanks[tankNo] : 10000);

        return tankString;
    }

    /// <summary>
    /// Walks only UnlockedTanks, in list order, so locked tanks are never saved. The next two
    /// methods do the same for the trial data.
    /// </summary>
    private static string GetAllTankString()
    {
        string allTankString = string.Empty;
        for (int i = 0; i < GameManager.UnlockedTanks.Count; i++)
        {
            allTankString += (GetTankString(GameManager.UnlockedTanks[i]) + "---");
        }
        Debug.Log("allTankString: " + allTankString);
        return allTankString;
    }

    private static string GetAllTankUsedTrialString()
    {
        string allTankSavedString = string.Empty;
        for (int i = 0; i < GameManager.UnlockedTanks.Count; i++)
        {
            allTankSavedString += (GetTankUsedTrialString(GameManager.UnlockedTanks[i]) + "---");
        }
        Debug.Log("allTankUsedTrialString: " + allTankSavedString);
        return allTankSavedString;
    }

    private static string GetAllTankTrialString()
    {
        string allTankSavedString = string.Empty;
        for (int i = 0; i < GameManager.UnlockedTanks.Count; i++)
        {
            allTankSavedString += (GetTankTrialString(GameManager.UnlockedTanks[i]) + "---");
        }
        Debug.Log("allTankUsedTrialString: " + allTankSavedString);
        return allTankSavedString;
    }

    /// <summary>
    /// Six dot-separated fields: tank, upgrade, attack, max HP, cooldown reduction and upgrade
    /// times. Example: tank 1, upgrade 0 and values 10, 200, 5, 2 give 1...0...10...200...5...2...
    /// .
    /// </summary>
    private static string GetTankStatString(int tankNo, int upgradeNo)
    {
        string retStr = tankNo + "..." + upgradeNo + "...";
        retStr += GameManager.UserTankStats[tankNo, upgradeNo].currentAttack + "...";
        retStr += GameManager.UserTankStats[tankNo, upgradeNo].currentMaxHP + "...";
        retStr += GameManager.UserTankStats[tankNo, upgradeNo].currentCooldownReduction + "...";
        retStr += GameManager.UserTankStats[tankNo, upgradeNo].upgradeTimes + "...";

        return retStr;
    }

    /// <summary>
    /// The first index starts at 1, so row 0 of UserTankStats is never saved; every upgrade column
    /// of each other row is saved.
    /// </summary>
    private static string GetAllTankStatString()
    {
        string retStr = string.Empty; 

        for (int i = 1; i < GameManager.UserTankStats.GetLength(0); i++)
            for (int j = 0; j < GameManager.UserTankStats.GetLength(1); j++)
            {
                retStr += GetTankStatString(i, j) + "---";
            }

        Debug.Log("allTankUsedTrialString: " + retStr);

        return retStr;
    }

    /// <summary>
    /// Appends to UnlockedTanks, which is why LoadAllTanksFromString clears the list first. tankNo
    /// must be a valid index into both weapon arrays.
    /// </summary>
    private static void LoadTankFromString(string tankString)
    {
        string[] tankDatas = tankString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        int tankNo = int.Parse(tankDatas[0]);
        GameManager.UnlockedTanks.Add(tankNo);
        GameManager.CurrentWeaponForTanks[tankNo] = int.Parse(tankDatas[1]);
        GameManager.UnlockedWeaponForTanks[tankNo] = int.Parse(tankDatas[2]);
    }

    /// <summary>
    /// This path has no 10000 substitution, unlike the trial-count loader below.
    /// </summary>
    private static void LoadTankUsedTrialFromString(string tankUsedTrialString)
    {
        string[] tankDatas = tankUsedTrialString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        int tankNo = int.Parse(tankDatas[0]);

        int upgradeNo = int.Parse(tankDatas[1]);
        GameManager.UsedTrialWeaponForTanks[tankNo] = upgradeNo;

    }

    private static void LoadTankTrialFromString(string tankTrialString)
    {
        string[] tankDatas = tankTrialString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        int tankNo = int.Parse(tankDatas[0]);

        int trialNumber = int.Parse(tankDatas[1]);
        GameManager.TrialWeaponForTanks[tankNo] = (trialNumber != 0 ? trialNumber : 10000);
    }

    private static void LoadAllTanksFromString(string allTankString)
    {
        // Clearing first keeps repeated loads from duplicating tanks in the list.
        GameManager.UnlockedTanks.Clear();

        string[] tanks = allTankString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < tanks.Length; i++)
        {
            LoadTankFromString(tanks[i]);
        }
    }

    /// <summary>
    /// Unlike LoadAllTanksFromString, this loader and the next overwrite array slots and keep
    /// earlier values for tanks absent from the string.
    /// </summary>
    private static void LoadAllTanksUsedTrialFromString(string allTankUsedTrialString)
    {
        string[] tanks = allTankUsedTrialString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < tanks.Length; i++)
        {
            LoadTankUsedTrialFromString(tanks[i]);
        }
    }

    private static void LoadAllTankTrialFromString(string allTankTrialString)
    {
        string[] tanks = allTankTrialString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < tanks.Length; i++)
        {
            LoadTankTrialFromString(tanks[i]);
        }
    }
    #endregion

    /// <summary>
    /// Fills WinNumberOfMaps from index 0 in string order. Slots past the stored count keep their
    /// previous values, so the array must be at least as long as the stored list.
    /// </summary>
    private static void LoadWinNumberOfMaps(string winNumberString)
    {
        string[] winNumberStrings = winNumberString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < winNumberStrings.Length; i++)
        {
            GameManager.WinNumberOfMaps[i] = int.Parse(winNumberStrings[i]);
        }
    }

    #region Highscore Save/Load

    private static string GetHighscoreString(int[] singleHighscore)
    {
        return singleHighscore[0] + "..." + singleHighscore[1];
    }

    /// <summary>
    /// Each stage highscore is a two-int array saved as a...b---, so {3, 450} round-trips through
    /// 3...450---. LoadHighscoresFromString rebuilds it into a fresh list.
    /// </summary>
    private static string GetAllHighscoreString()
    {
        string allHighscore = string.Empty;
        for (int i = 0; i < GameManager.HighscoreEachStages.Count; i++)
        {
            allHighscore += (GetHighscoreString(GameManager.HighscoreEachStages[i]) + "---");
        }

        return allHighscore;
    }

    private static int[] GetHighscoreFormString(string highscoreString)
    {
        string[] data = highscoreString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        int[] ret = new int[2];
        ret[0] = int.Parse(data[0]);
        ret[1] = int.Parse(data[1]);
        return ret;
    }

    private static void LoadHighscoresFromString(string allHighscoreString)
    {
        GameManager.HighscoreEachStages = new List<int[]>();

        string[] highscores = allHighscoreString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < highscores.Length; i++)
        {
            GameManager.HighscoreEachStages.Add(GetHighscoreFormString(highscores[i]));
        }
    }
    #endregion

    #region Store - Buy Turtorial Feature
    /// <summary>
    /// Achievement progress is one opaque string per profile ID, read as empty when absent.
    /// </summary>
    public static string LoadAchievement()
    {
			return EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_achievement", string.Empty);
    }

    public static void SaveAchievement(string achievementString)
    {
			EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_achievement", achievementString);
    }
    #endregion

    #region Achievement

    /// <summary>
    /// Writes seven counters and the winner-car table, each under a TAG:profileName key.
    /// LoadProfileAboutAchievent reads the same keys and falls back to 0, or to an empty table, for
    /// any key that is missing.
    /// </summary>
    public static void SaveProfileAboutAchievement(string profileName)
    {
        // Total meter
        string totalMeterString = "TOTAL_METER:" + profileName;
        EncryptedPlayerPrefs.SetFloat(totalMeterString, GameManager.DistanceCoverIndex);

        // Drop Drodge times
        string extendTimeString = "DROP_EVADE:" + profileName;
        EncryptedPlayerPrefs.SetInt(extendTimeString, GameManager.DodgeDropTime);

        // Destroyed by normal missile time
        string machineGunString = "DESTROY_BY_STOCK_AMMO:" + profileName;
        EncryptedPlayerPrefs.SetInt(machineGunString, GameManager.NormalKillTime);

        // Destroyed By Drop times
        string blockTimeString = "DESTROY_BY_DROP:" + profileName;
        EncryptedPlayerPrefs.SetInt(blockTimeString, GameManager.DropKillTime);

        // Destroid by homing
        string homingShotTimeString = "DESTROY_BY_HOMING:" + profileName;
        EncryptedPlayerPrefs.SetInt(homingShotTimeString, GameManager.HomingKillTime);

        // destroy by global
        string globalTimeString = "DESTROY_BY_GLOBAL:" + profileName;
        EncryptedPlayerPrefs.SetInt(globalTimeString, GameManager.GlobalKillTime);

        // destroy by machineGun
        string gunTimeString = "DESTROY_BY_MACHINEGUN_COUNT:" + profileName;
        EncryptedPlayerPrefs.SetInt(gunTimeString, GameManager.GunKillTime);

        // winer car
        string winnerCarInfoString = "WINNER_INFO:" + profileName;
        EncryptedPlayerPrefs.SetString(winnerCarInfoString, GetWinnerCarsInfoString());
    }

    /// <summary>
    /// Writes one entry per map in array order, each followed by ;;;, so [3,1,0] gives
    /// 3;;;1;;;0;;;.
    /// </summary>
    public static void SaveProfileStarNumberForMap(string profileName)
    {
        string string1 = "STAR_NUMBER_" + profileName;
        string string2 = string.Empty;

        for (int i = 0; i < GameManager.StarNumberForMaps.Length; i++)
        {
            string2 += "" + GameManager.StarNumberForMaps[i] + ";;;";
        }

        EncryptedPlayerPrefs.SetString(string1, string2);                                                      
    }

    public static void SaveProfileTankStat(string profileName)
    {
        string profTankStatString = "TANKSTAT_" + profileName;
        string profTankData = GetAllTankStatString();
        EncryptedPlayerPrefs.SetString(profTankStatString, profTankData);
    }

    public static void SaveProfileTankTokens(string profileName)
    {
        string profTankTokenString = "TANKTOKEN_" + profileName;
        string allTankTokens = GetAllTankTokensString();

        EncryptedPlayerPrefs.SetString(profTankTokenString, allTankTokens);
    }

    /// <summary>
    /// Entries have the form tank,hp,dodge and are separated by the full string ;;;. When nothing
    /// is stored the method returns before Clear, so TankTokens keeps whatever it already held.
    /// </summary>
    public static void LoadProfileTankTokens(string profileName)
    {
        string profTankTokenString = "TANKTOKEN_" + profileName;
        string allTankTokenString = EncryptedPlayerPrefs.GetString(profTankTokenString);
        
        if (string.IsNullOrEmpty(allTankTokenString))
        {
            return;
        }

        string[] tankTokens = allTankTokenString.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries);
        GameManager.TankTokens.Clear();
        foreach (string tankToken in tankTokens)
        {
            string[] tanktokenNumber = tankToken.Split(new char[] { ',' });
            int[] tokenInfo = new int[3];
            tokenInfo[0] = int.Parse(tanktokenNumber[0]); // tankNumber
            tokenInfo[1] = int.Parse(tanktokenNumber[1]); // eligibleHpLevel
            tokenInfo[2] = int.Parse(tanktokenNumber[2]); // eligibleDodgeLevel
            GameManager.TankTokens.Add(tokenInfo);
        }
    }

    /// <summary>
    /// Example: the tokens {2,1,0} and {4,3,2} give 2,1,0;;;4,3,2;;;.
    /// </summary>
    private static string GetAllTankTokensString()
    {
        string strReturn = string.Empty;
        for (int i = 0; i < GameManager.TankTokens.Count; i++)
        {
            int tankNumber = GameManager.TankTokens[i][0];
            int eligibleHpLevel = GameManager.TankTokens[i][1];
            int eligibleDodgeLevel = GameManager.TankTokens[i][2];
            strReturn += string.Format("{0},{1},{2};;;", tankNumber, eligibleHpLevel, eligibleDodgeLevel);
        }

        return strReturn;
    }

    /// <summary>
    /// Two sections joined by ;;;: current trial counts first, then used-trial counts, each listing
    /// only the unlocked tanks.
    /// </summary>
    public static void SaveProfileTrialTank(string profileName)
    {
        string searchKey = "TRIALTANK_" + profileName;
        string TrialTankData = GetAllTankTrialString() + ";;;" + GetAllTankUsedTrialString();
        EncryptedPlayerPrefs.SetString(searchKey, TrialTankData);
    }

    public static void LoadProfileAboutAchievent(string profileName)
    {
        // Total meter
        string totalMeterString = "TOTAL_METER:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(totalMeterString))
        {
            GameManager.DistanceCoverIndex = EncryptedPlayerPrefs.GetFloat(totalMeterString);
        }
        else
        {
            GameManager.DistanceCoverIndex = 0;
        }

        // Drop Drodge time
        string extendTimeString = "DROP_EVADE:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(extendTimeString))
        {
            GameManager.DodgeDropTime = EncryptedPlayerPrefs.GetInt(extendTimeString);
        }
        else
        {
            GameManager.DodgeDropTime = 0;
        }

        // Destroyed by normal missile time
        string machineGunString = "DESTROY_BY_STOCK_AMMO:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(machineGunString))
        {
            GameManager.NormalKillTime = EncryptedPlayerPrefs.GetInt(machineGunString);
        }
        else
        {
            GameManager.NormalKillTime = 0;
        }

        // Destroyed By Drop times
        string blockTimeString = "DESTROY_BY_DROP:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(blockTimeString))
        {
            GameManager.DropKillTime = EncryptedPlayerPrefs.GetInt(blockTimeString);
        }
        else
        {
            GameManager.DropKillTime = 0;
        }

        // Destroid by homing
        string homingShotTimeString = "DESTROY_BY_HOMING:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(homingShotTimeString))
        {
            GameManager.HomingKillTime = EncryptedPlayerPrefs.GetInt(homingShotTimeString);
        }
        else
        {
            GameManager.HomingKillTime = 0;
        }

        // destroy by global
        string globalTimeString = "DESTROY_BY_GLOBAL:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(globalTimeString))
        {
            GameManager.GlobalKillTime = EncryptedPlayerPrefs.GetInt(globalTimeString);
        }
        else
        {
            GameManager.GlobalKillTime = 0;
        }

        // destroy by machineGun
        string gunTimeString = "DESTROY_BY_MACHINEGUN_COUNT:" + profileName;
        if (EncryptedPlayerPrefs.HasKey(gunTimeString))
        {
            GameManager.GunKillTime = EncryptedPlayerPrefs.GetInt(gunTimeString);
        }
        else
        {
            GameManager.GunKillTime = 0;
        }

        // winer car
        string winnerCarInfoString = "WINNER_INFO:" + profileName;

        if (EncryptedPlayerPrefs.HasKey(winnerCarInfoString))
        {
            LoadWinnerCarsInfo(EncryptedPlayerPrefs.GetString(winnerCarInfoString));
        }
        else
        {
            GameManager.WinnerCarsInfo = new Dictionary<string, int>();
        }
    }

    /// <summary>
    /// Defaults to eight zeros when the key is missing. Stored values fill StarNumberForMaps from
    /// index 0, and slots beyond the stored count keep their values.
    /// </summary>
    public static void LoadProfileStarNumberForMap(string profileName)
    {
        string string1 = "STAR_NUMBER_" + profileName;
        string[] strs = new[] { "0", "0", "0", "0", "0", "0", "0", "0" };
        if (EncryptedPlayerPrefs.HasKey(string1))
        {
            strs = EncryptedPlayerPrefs.GetString(string1).Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        for (int i = 0; i < strs.Length; i++)
        {
            GameManager.StarNumberForMaps[i] = int.Parse(strs[i]);
        }
    }

    /// <summary>
    /// When the key is missing or empty, slots 0 to 5 of both trial arrays are set to 10000 and the
    /// data is rebuilt from them for the unlocked tanks, then parsed like stored data. This relies
    /// on UnlockedTanks already being loaded, which LoadProfile does first.
    /// </summary>
    public static void LoadProfileTrialTank(string profileName)
    {
        string searchKey = "TRIALTANK_" + profileName;
        string TrialTankData = string.Empty;

        if(EncryptedPlayerPrefs.HasKey(searchKey) && EncryptedPlayerPrefs.GetString(searchKey) != string.Empty)
        {
            TrialTankData = EncryptedPlayerPrefs.GetString(searchKey);
        }
        else
        {            
            for (int i = 0; i < 6; i++)
            {
                GameManager.TrialWeaponForTanks[i] = 10000;
                GameManager.UsedTrialWeaponForTanks[i] = 10000;
            }
            TrialTankData = GetAllTankTrialString() + ";;;" + GetAllTankUsedTrialString();
        }

        // Section 0 holds the trial counts and section 1 the used-trial counts.
        string[] alldatas = TrialTankData.Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        LoadAllTankTrialFromString(alldatas[0]);
        LoadAllTanksUsedTrialFromString(alldatas[1]);
    }

    #region Tank Statistic

    /// <summary>
    /// The sixth field is optional, so stat strings without upgradeTimes still load, with
    /// upgradeTimes left as the new TankStat sets it.
    /// </summary>
    private static void LoadTankStatFromString(string tankStatString)
    {
        string[] tankStatsData = tankStatString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        int tankNo = int.Parse(tankStatsData[0]);
        int upgradeNo = int.Parse(tankStatsData[1]);
        int attackPoint = int.Parse(tankStatsData[2]);
        int maxHitpoint = int.Parse(tankStatsData[3]);
        int cooldownReduction = int.Parse(tankStatsData[4]);

        GameManager.UserTankStats[tankNo, upgradeNo] = new TankStat(tankNo, upgradeNo);
        GameManager.UserTankStats[tankNo, upgradeNo].currentAttack = attackPoint;
        GameManager.UserTankStats[tankNo, upgradeNo].currentMaxHP = maxHitpoint;
        GameManager.UserTankStats[tankNo, upgradeNo].currentCooldownReduction = cooldownReduction;
        if (tankStatsData.Length > 5)
        {
            GameManager.UserTankStats[tankNo, upgradeNo].upgradeTimes = int.Parse(tankStatsData[5]);
        }
    }

    private static void LoadAllTankStatFromString(string allTankStatString)
    {
        string[] tankStats = allTankStatString.Split("---".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < tankStats.Length; i++)
        {
            LoadTankStatFromString(tankStats[i]);
        }
    }

    /// <summary>
    /// InitTankStats runs first, so tanks or upgrades absent from the stored string keep their
    /// initial stats, and an empty store leaves every stat at its initial value.
    /// </summary>
    public static void LoadProfileTankStats(string profileName)
    {
        string profTankStatString = "TANKSTAT_" + profileName;
        string profTankStatData = string.Empty;
        profTankStatData = EncryptedPlayerPrefs.GetString(profTankStatString);
        GameManager.InitTankStats();

        if (!string.IsNullOrEmpty(profTankStatData))
        {
            LoadAllTankStatFromString(profTankStatData);
        }
    }

    #endregion

    #region WinnerCarsInfo Save/Load

    /// <summary>
    /// Writes EMPTY when the table has no entries; otherwise it writes key...wins;;; for each
    /// entry, so {carA: 3} gives carA...3;;;.
    /// </summary>
    private static string GetWinnerCarsInfoString()
    {
        string retData = "EMPTY";
        if (GameManager.WinnerCarsInfo.Count > 0)
        {
            retData = string.Empty;
        }

        foreach (KeyValuePair<string, int> winnerInfo in GameManager.WinnerCarsInfo)
        {
            retData += winnerInfo.Key + "..." + winnerInfo.Value + ";;;";
        }

        return retData;
    }

    /// <summary>
    /// Always starts from a new table, and the EMPTY marker leaves it empty.
    /// </summary>
    private static void LoadWinnerCarsInfo(string winnerCarsInfoString)
    {
        GameManager.WinnerCarsInfo = new Dictionary<string, int>();

        if (winnerCarsInfoString != "EMPTY")
        {
            string[] infoDatas = winnerCarsInfoString.Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < infoDatas.Length; i++)
            {
                GetWinnerCarsInfoFormString(infoDatas[i]);
            }
        }
    }

    private static void GetWinnerCarsInfoFormString(string winnerCarsString)
    {
        string[] data = winnerCarsString.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        GameManager.WinnerCarsInfo.Add(data[0],int.Parse(data[1]));
    }
    #endregion
    #endregion

    #region Transaction related
    /// <summary>
    /// Puts the new ID first, followed by the earlier ones, joined by ... . Saving C over A...B
    /// gives C...A...B. There is no check for an ID already present.
    /// </summary>
    public static void SaveVerifiedTransaction(string transactionID)
    {
        string savedData = transactionID;
        string[] verifiedTransactions = GetVerifiedTransactions();
        if (verifiedTransactions != null)
        {
            for (int i = 0; i < verifiedTransactions.Length; i++)
            {
                savedData = savedData + "..." + verifiedTransactions[i];
            }
        }

			EncryptedPlayerPrefs.SetString("verifiedTrans", savedData);
    }

    /// <summary>
    /// Returns null, not an empty array, when nothing is stored, so callers must check for null as
    /// SaveVerifiedTransaction does.
    /// </summary>
    public static string[] GetVerifiedTransactions()
    {
        string transactions;
        	transactions = EncryptedPlayerPrefs.GetString("verifiedTrans");
        
        if (string.IsNullOrEmpty(transactions))
        {
            return null;
        }

        string[] allTrans = transactions.Split("...".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        return allTrans;
    }

    /// <summary>
    /// Skipped in the macOS and Windows editors. Each record is gold---screws---upgrade followed by
    /// ,,, and is appended in plain PlayerPrefs. Example: 100 gold, 5 screws and upgrade 3 give
    /// 100---5---3,,,. ClearUnCommitedUpgradeBuy removes all records at once.
    /// </summary>
    public static void SaveUnCommitedUpgradeBuy(int tankUpgrade, int goldAmount, int screwAmount)
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }

        string unCommitedString = tankUpgrade.ToString();
        unCommitedString = goldAmount + "---" + screwAmount + "---" + unCommitedString;

        // GetString returns an empty string when nothing is stored, so the first record starts a
        // new string.
        string previousUnCommitedString = PlayerPrefs.GetString("unCommitedBought");
        string newString = previousUnCommitedString + unCommitedString + ",,,";

        PlayerPrefs.SetString("unCommitedBought", newString);
    }

    public static void ClearUnCommitedUpgradeBuy()
    {
        PlayerPrefs.DeleteKey("unCommitedBought");
    }

    public static string GetUnCommitedUpgrade()
    {
        return PlayerPrefs.GetString("unCommitedBought");
    }

    /// <summary>
    /// Gets the Android product purchase string.
    /// </summary>
    /// <returns>The order id, product id and purchase token of the purchase.</returns>
    /// <param name="transaction">Transaction.</param>
    public static string GetAndroidProductsBuyString(GooglePurchase transaction)
    {
        string s = transaction.orderId + "---" + transaction.productId + "---" + transaction.purchaseToken;
        return s;
    }

    /// <summary>
    /// Gets the un committed products.
    /// </summary>
    /// <returns>The un committed products.</returns>
    public static string GetUnCommitedProducts()
    {
        return EncryptedPlayerPrefs.GetString("unCommitedProduct");
    }

    public static void ClearUnCommitedProductBuy()
    {
        EncryptedPlayerPrefs.DeleteKey("unCommitedProduct");
    }
    #endregion

    #region Leader board player info

    public static void UpdateMinTime(int mapID, int newTime)
    {
        // The thresholds are checked independently, so a time of 100 earns the 150 and 120
        // FIXED_RECORD entries for this map but not the 90 one. Each entry is added only once.
        if (newTime <= 150)
        {
            if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 150, mapID))
            {
                AchievementHandler.AddAchivement(AchievementIDEnum.FIXED_RECORD, 150, mapID);
            }
        }

        if (newTime <= 120)
        {
            if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 120, mapID))
            {
                AchievementHandler.AddAchivement(AchievementIDEnum.FIXED_RECORD, 120, mapID);
            }
        }

        if (newTime <= 90)
        {
            if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 90, mapID))
            {
                AchievementHandler.AddAchivement(AchievementIDEnum.FIXED_RECORD, 90, mapID);
            }
        }

        // Best times live in one string per profile as mapID-seconds; entries, for example
        // 2-130;5-95;. A result of -1 means this map has no entry yet.
        int minTime = LoadMinTimeByMap(mapID);

        if (minTime == -1)
        {
            	string minTimeString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_MinTime");
				// For a first record the time is capped at 180, and SELF_IMPROVEMENT is awarded
				// for the gap below 180. Example: a time of 100 on map 2 appends 2-100; and awards
				// the value 80.
				minTimeString += mapID + "-" + Mathf.Min(newTime, 180) + ";";
				EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_MinTime", minTimeString);
				if(newTime < 180)
				{
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.SELF_IMPROVEMENT, 180 - newTime, mapID))
           		 {
					AchievementHandler.AddAchivement(AchievementIDEnum.SELF_IMPROVEMENT, 180 - newTime, mapID);
				}
			}

        }
        else if (newTime < minTime)
        {
            // For an improvement the string is rebuilt entry by entry with only this map's time
            // replaced, and the award value is the gain, so an old 100 and a new 95 give 5. Equal
            // or slower times change nothing.
            string newMinTimeString = string.Empty;

            string minTimeString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_MinTime");				

            string[] maps = minTimeString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in maps)
            {
                string[] maps2 = s.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (maps2[0] == mapID.ToString())
                {
                    maps2[1] = newTime.ToString();
                }
             
                newMinTimeString += maps2[0] + "-" + maps2[1] + ";";
            }

				EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_MinTime", newMinTimeString);			


            if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.SELF_IMPROVEMENT, minTime - newTime, mapID))
            {
                AchievementHandler.AddAchivement(AchievementIDEnum.SELF_IMPROVEMENT, minTime - newTime, mapID);
            }

        }
    }

    /// <summary>
    /// Returns -1 if the stored string has no entries or none for mapID. A stored value that does
    /// not parse makes TryParse set minTime to 0.
    /// </summary>
    public static int LoadMinTimeByMap(int mapID)
    {

        int minTime = -1;
        string minTimeString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_MinTime");
        string[] maps = minTimeString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (maps.Length == 0)
        {
            return -1;
        }

        for (int i = 0; i < maps.Length; i++)
        {
            string map = maps[i];
            string[] maps2 = map.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (maps2[0] == mapID.ToString())
            {
                bool result = int.TryParse(maps2[1], out minTime);
                break;
            }
        }

        return minTime;
    }

    /// <summary>
    /// save map
    /// </summary>
    /// <param name="mapID"></param>
    public static void UpdateWinMap(int mapID)
    {
        // Once WIN_ALL_MAP is done, nothing more is recorded.
        if (AchievementHandler.HasAchievementDone(AchievementIDEnum.WIN_ALL_MAP, 0, 0))
        {
            return;
        }

        string mapsString;
            mapsString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_WinMaps");
        // Won maps are stored as id- items, for example 1-3-. The achievement fires when a new map
        // is added while five were already listed, that is, on the sixth distinct map.
        string[] maps = mapsString.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (maps.Length == 0)
        {
            mapsString = mapsString + mapID.ToString() + "-";
        }
        else
        {
            bool isWin = false;
            for (int i = 0; i < maps.Length; i++)
            {
                if (maps[i] == mapID.ToString())
                {
                    isWin = true;
                }
            }

            if (!isWin)
            {
                mapsString = mapsString + mapID.ToString() + "-";

                if (maps.Length == 5)
                {
                    AchievementHandler.AddAchivement(AchievementIDEnum.WIN_ALL_MAP, 0, 0);

                }
            }
        }
      	  EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_WinMaps", mapsString);
    }

    /// <summary>
    /// Uses the same scheme for cars. WIN_EACH_SERIES fires when adding a new car makes the count
    /// reach GameModel.AllCars.Count.
    /// </summary>
    public static void UpdateWinCar(int carID)
    {
        string carsString;
        carsString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_WinCars");

        string[] cars = carsString.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (cars.Length == 0)
        {
            carsString += carID + "-";
        }
        else
        {
            bool isWin = false;
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i] == carID.ToString())
                {
                    isWin = true;
                }
            }

            if (!isWin)
            {
                carsString += carID + "-";

                if (cars.Length == GameModel.AllCars.Count - 1)
                {
                    AchievementHandler.AddAchivement(AchievementIDEnum.WIN_EACH_SERIES, 0, 0);
                }
            }
        }

			EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_WinCars", carsString);
    }

    /// <summary>
    /// Entries are car_upgrade;;; pairs, for example 3_1;;;. WIN_WITH_ALL_TANKS fires when a new
    /// pair is added to a list that already held Common.GetAllTank() pairs.
    /// </summary>
    public static void UpdateWinAllTank(int _carID, int _carUpgrade)
    {
        string carsString;
        carsString = EncryptedPlayerPrefs.GetString(GameManager.ProfileID + "_WinAllCars");

        string[] cars = carsString.Split(";;;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (cars.Length == 0)
        {
            carsString += _carID.ToString() + "_" + _carUpgrade.ToString() + ";;;";
        }
        else
        {
            bool isWin = false;

            for (int i = 0; i < cars.Length; i++)
            {
                string[] data = cars[i].Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (data[0] == _carID.ToString() && data[1] == _carUpgrade.ToString())
                {
                    isWin = true;
                }
            }

            if (!isWin)
            {
                carsString += _carID.ToString() + "_" + _carUpgrade.ToString() + ";;;";

                if (cars.Length == Common.GetAllTank())
                {
                    AchievementHandler.AddAchivement(AchievementIDEnum.WIN_WITH_ALL_TANKS, 0, 0);
                }
            }
        }
	        EncryptedPlayerPrefs.SetString(GameManager.ProfileID + "_WinAllCars", carsString);
    }

    /// <summary>
    /// Stores DateTime.Now in the current culture's default text form. GetTimeGrandPlatium returns
    /// an empty string when this was never set.
    /// </summary>
    public static void SetTimeGrandPlatium()
    {
        EncryptedPlayerPrefs.SetString("timeGrandPlatium", DateTime.Now.ToString());
    }

    public static string GetTimeGrandPlatium()
    {
        string timeString = string.Empty;
        if (EncryptedPlayerPrefs.HasKey("timeGrandPlatium"))
        {
            timeString = EncryptedPlayerPrefs.GetString("timeGrandPlatium");
        }

        return timeString;
    }

    public static void SetStarGrandPlatium(int star)
    {
        EncryptedPlayerPrefs.SetInt("starGrandPlatium", star);
    }

    public static int GetStarGrandPlatium()
    {
        return EncryptedPlayerPrefs.GetInt("starGrandPlatium", 0);
    }
    
    #endregion

    /// <summary>
    /// These bundle flags use plain PlayerPrefs and are compared only for equality, with 0 read
    /// when nothing is stored.
    /// </summary>
    public static void SetCompleteDownloadBundle(int version)
    {
        PlayerPrefs.SetInt("bundleversion", version);
    }

    public static void SetCompleteDownloadEssensialBundle(int version)
    {
        PlayerPrefs.SetInt("bundleversion_essensial", version);
    }
    
    /// <summary>
    /// dodSequence and dodSuccess are device-wide, not per profile, and their getters return 0 when
    /// unset.
    /// </summary>
    public static void SetDodgeSequence(int dodge)
    {
        EncryptedPlayerPrefs.SetInt("dodSequence", dodge);
    }

    public static int GetDodSequence()
    {
        int dangerdod = 0;
        if (EncryptedPlayerPrefs.HasKey("dodSequence"))
        {
            dangerdod = EncryptedPlayerPrefs.GetInt("dodSequence");
        }
        return dangerdod;
    }

    public static void SetDodgeSuccess(int dodge)
    {
        EncryptedPlayerPrefs.SetInt("dodSuccess", dodge);
    }

    public static int GetDodSuccess()
    {
        int dangerdod = 0;
        if (EncryptedPlayerPrefs.HasKey("dodSuccess"))
        {
            dangerdod = EncryptedPlayerPrefs.GetInt("dodSuccess");
        }
        return dangerdod;
    }

    public static bool IsCompleteDownloadBundle(int version)
    {

        Debug.Log(PlayerPrefs.GetInt("bundleversion"));
        return PlayerPrefs.GetInt("bundleversion") == version;
    }

    public static bool IsCompleteDownloadBundleEssensial(int version)
    {

        Debug.Log(PlayerPrefs.GetInt("bundleversion_essensial"));
        return PlayerPrefs.GetInt("bundleversion_essensial") == version;
    }

    /// <summary>
    /// Stored per profile ID in plain PlayerPrefs; GetCurrentDifficulty returns 0 when unset.
    /// </summary>
    public static void SetCurrentDiffculty(int difficultyLevel)
    {
        PlayerPrefs.SetInt(GameManager.ProfileID + "_difficultyLevel", difficultyLevel);
    }

    public static int GetCurrentDifficulty()
    {
        if (!PlayerPrefs.HasKey(GameManager.ProfileID + "_difficultyLevel"))
        {
            return 0;
        }

        return PlayerPrefs.GetInt(GameManager.ProfileID + "_difficultyLevel");
    }

    /// <summary>
    /// The key has the form _multiTrial_tank_upgrade, so tank 3 with upgrade 2 uses
    /// _multiTrial_3_2. The getter's default of 9999 applies only to pairs that Start never wrote.
    /// </summary>
    public static void SetMultiplayTrialUsed(int tankNumber, int tankUpgrade, int usedAmount)
    {
        EncryptedPlayerPrefs.SetInt("_multiTrial_" + tankNumber + "_" + tankUpgrade, usedAmount);
    }

    public static int GetMultiplayTrialUsed(int tankNumber, int tankUpgrade)
    {
        return EncryptedPlayerPrefs.GetInt("_multiTrial_" + tankNumber + "_" + tankUpgrade, 9999);
    }

    public static void SetPlayedFirstTime()
    {
        PlayerPrefs.SetInt("played_first_time", 1);
    }

    /// <summary>
    /// Returns true until SetPlayedFirstTime stores 1, because GetInt yields 0 for a missing key.
    /// </summary>
    public static bool IsPlayFirstTime()
    {
        return (PlayerPrefs.GetInt("played_first_time") == 0);
    }

    public static void SetLaunchAppFirstTime()
    {
        PlayerPrefs.SetInt("launch_app_first_time", 1);
    }

    /// <summary>
    /// Same pattern: returns true until SetLaunchAppFirstTime stores 1.
    /// </summary>
    public static bool IsLaunchAppFirstTime()
    {
        return (PlayerPrefs.GetInt("launch_app_first_time") == 0);
    }

    public static void SetCurrentGameVersion(int currentVersion)
    {
        PlayerPrefs.SetInt("current_game_version", currentVersion);
    }

    public static int GetCurrentGameVersion()
    {
        // Returns 0 when no version has been stored.
        return PlayerPrefs.GetInt("current_game_version");
    }

    public static void SetIOSPushToken(string tokenID)
    {
        PlayerPrefs.SetString("ios_push_token", tokenID);
    }

    public static string GetIOSPushToken()
    {
        return PlayerPrefs.GetString("ios_push_token");
    }

    /// <summary>
    /// Uses one key per tier and week; tier value 2 and week 14 give rank_reward_erned_2_14. Only a
    /// stored 1 counts as earned.
    /// </summary>
    public static void SetRankRewardErned(RankTier tier, int weekNumber)
    {
        EncryptedPlayerPrefs.SetInt("rank_reward_erned_" + (int)tier + "_" + weekNumber, 1);
    }

    public static bool GetRankRewardErned(RankTier tier, int weekNumber)
    {
        return (EncryptedPlayerPrefs.GetInt("rank_reward_erned_" + (int)tier + "_" + weekNumber) == 1);
    }

    /// <summary>
    /// Claim flags are keyed by event, progress level and profile name. Any value other than 1,
    /// including a missing key, reads as not claimed.
    /// </summary>
    public static bool GetClaimedStatus(string eventID, int progressLevel, string profileName)
    {
        return EncryptedPlayerPrefs.GetInt("claimed_status_"+eventID+"_"+progressLevel+"_"+profileName) == 1;
    }

    public static void SetClaimedStatus(string eventID, int progressLevel, string profileName)
    {
        EncryptedPlayerPrefs.SetInt("claimed_status_"+eventID+"_"+progressLevel+"_"+profileName, 1);
    }

    /// <summary>
    /// Saves only the missionID values, each followed by the ;;; separator. GetRunningMissionIDList
    /// returns them in the same order.
    /// </summary>
    public static void SetRunningMissionList(List<DailyMission> runningMissions)
    {
        string missionIDList = string.Empty;
        for (int i = 0; i < runningMissions.Count; i++)
        {
            missionIDList = missionIDList + runningMissions[i].missionID + ";;;";
        }

        EncryptedPlayerPrefs.SetString("running_mission_" + GameManager.ProfileID, missionIDList);
    }

    /// <summary>
    /// Splits on the whole ;;; string. An ID that fails to parse leaves 0 in its slot, and an empty
    /// store gives an empty array.
    /// </summary>
    public static int[] GetRunningMissionIDList()
    {
        string allMissionIDs = EncryptedPlayerPrefs.GetString("running_mission_" + GameManager.ProfileID);
        string[] missionIDs = allMissionIDs.Split(new string[] {";;;"}, StringSplitOptions.RemoveEmptyEntries);
        int[] retIDMissions = new int[missionIDs.Length];

        for (int i = 0; i < missionIDs.Length; i++)
        {
            bool result = int.TryParse(missionIDs[i], out retIDMissions[i]);
        }

        return retIDMissions;
    }

    /// <summary>
    /// Keeps only a higher score. The stored value is description;score in plain PlayerPrefs under
    /// the event name, for example desc;500, and the name is added to the event index whenever a
    /// score is saved.
    /// </summary>
    public static void SaveHightScoreEvent(EventInfo eventinfo)
    {
        EventInfo scoreEvent = GetScoreEvent(eventinfo.eventName);
        if (eventinfo.score > scoreEvent.score)
        {
            PlayerPrefs.SetString(eventinfo.eventName, eventinfo.eventDesciprtion + ";"+ eventinfo.score);
            SaveListEvents(eventinfo.eventName);
        }
      
    }
    /// <summary>
    /// Returns a newly constructed EventInfo, with none of its fields set here, when nothing is
    /// stored under the name.
    /// </summary>
    public static EventInfo GetScoreEvent(string nameEvent)
    {
        string score = PlayerPrefs.GetString(nameEvent);
       EventInfo eventinfo = new EventInfo();
       if (score != string.Empty)
       {
           eventinfo.eventName = nameEvent;
           eventinfo.eventDesciprtion = score.Split(';')[0];
           eventinfo.score = int.Parse(score.Split(';')[1]);
       }
       return eventinfo;
    }

    /// <summary>
    /// The index has the form ;name;name with a leading ';', for example ;Spring;Winter, which is
    /// why ListNameEvent skips the empty first piece. A name already listed is not added again.
    /// </summary>
    public static void SaveListEvents(string nameEvent)
    {
        string ListEvent = GetListEvents();
        if (!ListNameEvent().Contains(nameEvent))
        {
            ListEvent = ListEvent + ";" + nameEvent;
            PlayerPrefs.SetString("ListEvent", ListEvent);
        }
    }

    public static string GetListEvents()
    {
        return PlayerPrefs.GetString("ListEvent");
    }

    /// <summary>
    /// Starting at index 1 drops the empty piece before the first ';'. An empty index gives an
    /// empty list.
    /// </summary>
    public static List<string> ListNameEvent()
    {
        List<string> listEvent = new List<string>();
        string[] Events = GetListEvents().Split(';');
        for (int i = 1; i < Events.Length; i++)
        {
            listEvent.Add(Events[i]);
        }
        return listEvent;
    }

    /// <summary>
    /// Stores the medal count per profile ID. SaveProfile writes it and LoadProfile reads it back
    /// through LoadMedal.
    /// </summary>
    public static void SaveMedal()
    {
        EncryptedPlayerPrefs.SetInt("medal_" + GameManager.ProfileID, GameManager.MedalCount);
    }

    public static void LoadMedal()
    {
        GameManager.MedalCount = EncryptedPlayerPrefs.GetInt("medal_" + GameManager.ProfileID);
    }

    /// <summary>
    /// The win/lose difference and total progress are single ints per profile ID. LoadWinLoseDiff
    /// passes 0 as its default.
    /// </summary>
    public static void SaveWinLoseDiff(int newDiff)
    {
        EncryptedPlayerPrefs.SetInt(GameManager.ProfileID + "_win_lose_diff", newDiff);
    }

    public static int LoadWinLoseDiff()
    {
        return EncryptedPlayerPrefs.GetInt(GameManager.ProfileID + "_win_lose_diff", 0);
    }

    public static void SaveProgress(int progress)
    {
        EncryptedPlayerPrefs.SetInt(GameManager.ProfileID + "_total_progress", progress);
    }

    public static int LoadProgress()
    {
        return EncryptedPlayerPrefs.GetInt(GameManager.ProfileID + "_total_progress");
    }

}
