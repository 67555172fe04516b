/*
 * Sends the game's requests to its web backend as Unity coroutines and passes each reply on to
 * game state, saved preferences or static events. Each public static method is a thin entry point
 * that starts a private coroutine on the one instance stored in Awake, so a handler object must
 * have woken before any of them is called. The coroutines build a form, yield until the request
 * finishes, then branch on the error field and on the reply text, which usually must equal or
 * contain OK. Purchase verification keeps a counter in PlayerPrefs that feeds both the request and
 * the hash check of the reply. Failed log uploads are kept in PlayerPrefs and resent by Start on
 * the next launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PHPHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and used by every static entry point to run coroutines. If no handler has woken
    /// yet it is null, and the StartCoroutine calls throw NullReferenceException. If several
    /// handlers exist, the last one to wake is used.
    /// </summary>
    static PHPHandler staticScript;
    
    /// <summary>
    /// Each event below is raised only when it has subscribers, and only after the reply arrives.
    /// Fail events fire on a network error, and for some requests also when the reply lacks OK.
    /// </summary>
    public static event Action<bool> OnCheckProfileSuccess;
    public static event Action OnCheckProfileFail;

    public static event Action OnSaveTokenSuccess;
    public static event Action OnSaveTokenFail;

    public static event Action<int> OnGetLastTimePushSuccess;
    public static event Action OnGetLastTimePushFail;

    public static event Action<string> OnGetUpdateVersionSuccess;
    public static event Action OnGetUpdateVersionFail;

    public static event Action<string> OnGetRankingInfoSuccess;
    public static event Action OnGetRankingInfoFail;

    public static event Action<string> OnUpdateScoreRankingSuccess;
    public static event Action OnUpdateScoreRankingFail;
    
    public static event Action<string> OnCheckReceiveRewardSuccess;
    public static event Action OnCheckReceiveRewardFail;

    void Awake()
    {
        // Every later static call depends on this assignment, so static calls made before this
        // Awake cannot start their coroutines.
        staticScript = this;
    }

    void Start()
    {
        // A non-empty value holds logs whose upload failed in an earlier run, joined by ",,,".
        string recommitLogs = PlayerPrefs.GetString("recommitlogs");
        if (!string.IsNullOrEmpty(recommitLogs))
        {
            // The key is deleted before resending so that a failed resend stores only this string.
            // If the key stayed, IECommitAllLogs would append the string to itself, e.g. "a" would
            // become "a,,,a".
            PlayerPrefs.DeleteKey("recommitlogs");
            CommitAllLogs(recommitLogs);
        }
    }

    /// <summary>
    /// Posts a test flag and a message to the push script, then only logs the reply error and text.
    /// </summary>
    IEnumerator IETestPush()
    {
        WWWForm pushForm = new WWWForm();
        pushForm.AddField("istest", "true");
        pushForm.AddField("message", "Brace yourself, Racing Tank 2 is coming with Multiplay");
        WWW newWWW = new WWW("http://game-backend.example/crons_push_notice_event_tank2.php", pushForm);
        yield return newWWW;
        Debug.Log("newWWW error: " + newWWW.error);
        Debug.Log("newWWW text: " + newWWW.text);
    }

    void Update()
    {
    }

    /// <summary>
    /// The request is started and never awaited, so its reply and any error are ignored.
    /// </summary>
    public static void LogChartboost(int adPos)
    {
        WWWForm logForm = new WWWForm();
        logForm.AddField("clickpos", adPos);
        WWW newWWW = new WWW(Common.logChartBoostURL, logForm);
    }
    
    public static void GetReward(RewardService rewardService)
    {
        staticScript.StartCoroutine(staticScript.IEGetReward(rewardService));
    }
    
    /// <summary>
    /// Asks the reward endpoint whether this device has a pending reward from the given service and
    /// hands a parsed reply to GameManager.OnRewardReceived.
    /// </summary>
    IEnumerator IEGetReward(RewardService rewardService)
    {
        WWWForm checkForm = new WWWForm();

        // Only the three listed services set an action. Any other enum value sends the form with
        // no action field.
        switch (rewardService)
        {
            case RewardService.Flurry:
                checkForm.AddField("action", "requestreward");
                break;
            case RewardService.Tapjoy:
                checkForm.AddField("action", "requestreward_tapjoy");
                break;
            case RewardService.AdColony:
                checkForm.AddField("action", "requestreward_adcolony");
                break;
        }
        checkForm.AddField("udid", SystemInfo.deviceUniqueIdentifier);

        WWW newWWW = new WWW(Common.rewardURL, checkForm);

        yield return newWWW; 
        // Cleared as soon as the request finishes, before any branch runs, so an error or an
        // unparsed reply still releases the flag.
        GameManager.IsCheckingReward = false;
        if (!string.IsNullOrEmpty(newWWW.error))
        {
            Debug.LogError("Error with getting reward " + newWWW.error);
        }
        else if (newWWW.text.Contains(":"))
        {
            // A reply of "50:abc" splits into "50" and "abc", giving a quantity of 50 and the id
            // "abc". Replies without a colon are ignored, and Int32.Parse throws if the first part
            // is not an integer.
            string[] rewardInfos = newWWW.text.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            GameManager.OnRewardReceived(System.Int32.Parse(rewardInfos[0]), rewardInfos[1], rewardService);
        }
    }
    
    public static void ConfirmReward(string fguid, int quantity, RewardService rewardService)
    {
        staticScript.StartCoroutine(staticScript.IEConfirmReward(fguid, quantity, rewardService));
    }

    /// <summary>
    /// Tells the reward endpoint that the claim identified by fguid was received. The reply decides
    /// whether the gold is kept and whether polling goes on.
    /// </summary>
    IEnumerator IEConfirmReward(string fguid, int quantity, RewardService rewardService)
    {
        WWWForm confirmForm = new WWWForm();
        switch (rewardService)
        {
            case RewardService.Flurry:
                confirmForm.AddField("action", "confirmclaim");
                break;
            case RewardService.Tapjoy:
                confirmForm.AddField("action", "confirmclaim_tapjoy");
                break;
            case RewardService.AdColony:
                confirmForm.AddField("action", "confirmclaim_adcolony");
                break;
        }
        confirmForm.AddField("udid", SystemInfo.deviceUniqueIdentifier);
        confirmForm.AddField("fguid", fguid);
        WWW newWWW = new WWW(Common.rewardURL, confirmForm);
        yield return newWWW;
        if (!string.IsNullOrEmpty(newWWW.error))
        {
            Debug.LogError("Error with confirming reward " + newWWW.error);
            // On a network error the granted quantity is taken back from both Gold and
            // ForCheckGold, the fail is logged, and the profile is saved. Thirty seconds later
            // CheckForReward starts the reward cycle again.
            GameManager.Gold = GameManager.Gold - quantity;
            GameManager.ForCheckGold = GameManager.ForCheckGold - quantity;
            TransactionLog.AddAction(TransactionAction.ConfirmRewardFail, quantity);
            PlayerData.SaveProfile(GameManager.ProfileID);
            yield return new WaitForSeconds(30f);
            GameManager.CheckForReward(rewardService);
        }
        else if (newWWW.text != "OK")
        {
            // Any reply other than exactly OK only logs and ends the cycle; the gold is not taken
            // back here.
            Debug.Log("Error confirming reward+ " + newWWW.text);
        }
        else
        {
            Debug.Log("Reward received");
            // After a confirmed claim the code waits thirty seconds and checks again, so GetReward
            // and ConfirmReward keep polling while rewards keep arriving.
            yield return new WaitForSeconds(30f);
            GameManager.CheckForReward(rewardService);
        }
    }

    public static void CommitRealMoneyTransaction(string productStrings, int isFake)
    {
        staticScript.StartCoroutine(staticScript.IECommitRealMoneyTransaction(productStrings, isFake));
    }
    
    /// <summary>
    /// A non-zero isFake selects the commitfakemoney action and zero selects commitrealmoney; the
    /// other fields are the same for both.
    /// </summary>
    IEnumerator IECommitRealMoneyTransaction(string productStrings, int isFake)
    {
        WWWForm purchaseForm = new WWWForm();
        if (isFake != 0)
        {
            purchaseForm.AddField("action", "commitfakemoney");
        }
        else
            purchaseForm.AddField("action", "commitrealmoney");
        purchaseForm.AddField("udid", SystemInfo.deviceUniqueIdentifier);
        purchaseForm.AddField("productstrings", productStrings);
        WWW newWWW = new WWW(Common.transactionURL, purchaseForm);
        yield return newWWW;
        if (!string.IsNullOrEmpty(newWWW.error))
        {
            Debug.LogError("Error with CommitRealMoneyTransaction " + newWWW.error);
        }
        else if (newWWW.text == "OK")
        {
            // Pending product purchases are cleared only on an exact OK reply. On an error or any
            // other text they stay stored, so they can be committed again later.
            PlayerData.ClearUnCommitedProductBuy();
        }
        else
            Debug.Log("Commited fail: " + newWWW.text);
    }
    
    public static void CommitBuy(string boughtString)
    {
        staticScript.StartCoroutine(staticScript.IECommitBuy(boughtString));
    }

    IEnumerator IECommitBuy(string boughtString)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "commitbuy");
        wwwForm.AddField("udid", SystemInfo.deviceUniqueIdentifier);
        // The OS field is always sent as android, whatever platform is running.
        wwwForm.AddField("deviceos", "android");
        wwwForm.AddField("boughtstring", boughtString);
        WWW newWWW = new WWW(Common.analysisURL, wwwForm);
        yield return newWWW;
        if (!string.IsNullOrEmpty(newWWW.error))
        {
            Debug.LogError("Error with commiting buy " + newWWW.error);
        }
        else if (newWWW.text == "OK")
        {
            // As above, pending upgrade buys are cleared only on an exact OK.
            PlayerData.ClearUnCommitedUpgradeBuy();
        }
        else
            Debug.Log("Commited fail: " + newWWW.text);
    }
    
    public static void InitPushNotificationAndControl()
    {
    }

    public static void RegisterAndroidNotification(string registrationID)
    {
        staticScript.StartCoroutine(staticScript.IERegisterAndroidNotification(registrationID));
    }

    /// <summary>
    /// Waits one second, posts the registration ID to the push registration script, and only logs
    /// the reply or the error.
    /// </summary>
    IEnumerator IERegisterAndroidNotification(string registrationID)
    {
        bool isTokenSent = false;
        float waitTime = 10;
        while (!isTokenSent && waitTime > 0)
        {
            yield return new WaitForSeconds(1);
            waitTime--;
            WWWForm tokenForm = new WWWForm();
            tokenForm.AddField("registration_id", registrationID);
            Debug.Log("registration_id: " + registrationID);
            isTokenSent = true;
            WWW tokenWWW = new WWW("http://game-backend.example/android_push_registration.php", tokenForm);
            yield return tokenWWW;
            if (string.IsNullOrEmpty(tokenWWW.error))
            {
                Debug.Log("IERegisterAndroidNotification status: " + tokenWWW.text);
            }
            else
            {
                Debug.Log("error: " + tokenWWW.error);
            }
        }
    }
   
    /// <summary>
    /// Fire-and-forget request like LogChartboost; the reply is never read.
    /// </summary>
    public static void ChangeControl(int controlType)
    {
        WWWForm changeControlForm = new WWWForm();

        changeControlForm.AddField("controlType", controlType);

        WWW newWWW = new WWW(Common.changeControlURL, changeControlForm);
    }

    public static void CommitTransactionActivities()
    {
        staticScript.StartCoroutine(staticScript.IECommitTransactionActivities());
    }

    /// <summary>
    /// Uploads the gold and screw transaction logs together with device, profile and version. The
    /// only thing done with the result is logging the error field.
    /// </summary>
    IEnumerator IECommitTransactionActivities()
    {
        WWWForm logForm = new WWWForm();
        logForm.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        logForm.AddField("profileid", GameManager.ProfileID);
        logForm.AddField("version", GameManager.SubVersion);
        // Android and iPhone players report ANDROID or IOS, and every other platform, including
        // the editor, reports TEST.
        if (Application.platform == RuntimePlatform.Android)
        {
            logForm.AddField("deviceos", "ANDROID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            logForm.AddField("deviceos", "IOS");
        }
        else
            logForm.AddField("deviceos", "TEST");
        logForm.AddField("goldlog", TransactionLog.AllGoldTransactionLog);
        logForm.AddField("screwlog", TransactionLog.AllScrewTransactionLog);
        WWW newWWW = new WWW(Common.transactionLogURL, logForm);
        yield return newWWW;
        Debug.Log("dasklhdasjkd " + newWWW.error);
    }
    
    public static void CommitAllLogs(string allLogsString)
    {
        staticScript.StartCoroutine(staticScript.IECommitAllLogs(allLogsString));
    }

    /// <summary>
    /// Uploads a batch of user logs. If the upload fails, the batch is appended to the recommitlogs
    /// key so Start resends it on the next launch.
    /// </summary>
    IEnumerator IECommitAllLogs(string allLogsString)
    {
        Debug.Log("allLogsString: " + allLogsString);
        WWWForm logForm = new WWWForm();
        logForm.AddField("all_log_string", allLogsString);
        if (Application.platform == RuntimePlatform.Android)
        {
            logForm.AddField("deviceos", "ANDROID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            logForm.AddField("deviceos", "IOS");
        }
        else
            logForm.AddField("deviceos", "TEST");
        
        logForm.AddField("version", GameManager.SubVersion);
        WWW newWWW = new WWW(Common.userLogURL, logForm);
        yield return newWWW;
        if (!string.IsNullOrEmpty(newWWW.error))
        {
            Debug.Log(newWWW.error);
            string oldLog = PlayerPrefs.GetString("recommitlogs");
            if (!string.IsNullOrEmpty(oldLog))
            {
                // Batches are joined with ",,,", e.g. stored "a" plus a failed "b" becomes
                // "a,,,b".
                PlayerPrefs.SetString("recommitlogs", oldLog+",,,"+allLogsString);
            }
            else
            {
                PlayerPrefs.SetString("recommitlogs", allLogsString);
            }
        }
        else
        {
            // A reply is accepted if it contains OK anywhere, not only if it equals OK. A reply
            // without OK is stored for retry just like a network error.
            if (!newWWW.text.Contains("OK"))
            {
                string oldLog = PlayerPrefs.GetString("recommitlogs");
                if (!string.IsNullOrEmpty(oldLog))
                {
                    PlayerPrefs.SetString("recommitlogs", oldLog + ",,," + allLogsString);
                }
                else
                {
                    PlayerPrefs.SetString("recommitlogs", allLogsString);
                }
            }
            else
            {
                // A successful upload drops everything stored, including batches that were never
                // part of this upload.
                PlayerPrefs.DeleteKey("recommitlogs");
            }
        }
    }

    /// <summary>
    /// Does nothing when GameManager.CheckInternetConnection is false; in that case nothing is
    /// saved and the counter is not touched.
    /// </summary>
    public static void VerifyPurchaseComplete(string signature, string deviceID, string purchaseData)
    {
        if (GameManager.CheckInternetConnection())
            staticScript.StartCoroutine(staticScript._VerifyPurchaseComplete(signature, deviceID, purchaseData));
    }

    /// <summary>
    /// First verification of a store purchase. It saves the purchase as waiting, advances the token
    /// counter, posts signature and purchase data, then checks the hashed reply.
    /// </summary>
    IEnumerator _VerifyPurchaseComplete(string signature, string deviceID, string purchaseData)
    {
        GameManager.IsContinueVerify = false;
        // The purchase is stored as waiting before the request is sent, so it is already recorded
        // if the request never finishes.
        PlayerData.SaveWaitingVerifyPurchase(1, purchaseData);
        // The first call stores 0 and later calls add one, giving 0, 1, 2 and so on. The same
        // stored value is sent as tokentimes and read back by CheckStringVerifyPurchase, so no
        // other verify coroutine may change it between the request and the check.
        if (PlayerPrefs.HasKey("makeTokenNumber"))
        {
            int _tokenNo = PlayerPrefs.GetInt("makeTokenNumber");
            _tokenNo++;
            PlayerPrefs.SetInt("makeTokenNumber", _tokenNo);
        }
        else
            PlayerPrefs.SetInt("makeTokenNumber", 0);
        Debug.Log("VerifyPurchaseComplete");
        WWWForm verifyForm = new WWWForm();
        verifyForm.AddField("action", "new");
        verifyForm.AddField("signature", signature);
        verifyForm.AddField("deviceid", deviceID);
        verifyForm.AddField("tokentimes", PlayerPrefs.GetInt("makeTokenNumber"));
        verifyForm.AddField("purchasedata", purchaseData);
        WWW verifyWWW = new WWW(Common.verifyPurchaseURL, verifyForm);

        yield return verifyWWW;

        if (!string.IsNullOrEmpty(verifyWWW.error))
        {
            Debug.Log("ERROR php: " + verifyWWW.error);
        }
        else
        {
            // A reply counts as verified only if it equals the MD5 that CheckStringVerifyPurchase
            // builds from the current counter.
            if (CheckStringVerifyPurchase(verifyWWW.text))
            {
                Debug.Log("Verify Success: " + verifyWWW.text);
                GooglePurchase purchaseObj = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purchaseData));
                GoogleIAB.consumeProduct(purchaseObj.productId);
                ConfirmVerifyPurchase(deviceID);
            }
            else
            {
                Debug.Log("Verify Fail: " + verifyWWW.text); 
                // A reply that fails the check takes the same path as a verified one, consuming
                // the product and confirming. The only difference is that
                // GameManager.isFakePurchase is set.
                GameManager.isFakePurchase = true;
                GooglePurchase purchaseObj = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purchaseData));
                GoogleIAB.consumeProduct(purchaseObj.productId);
                ConfirmVerifyPurchase(deviceID);
            }
        }
    }

    public static void ContinueVerifyPurchase(string deviceID, string purchaseData)
    {
        if (GameManager.CheckInternetConnection())
            staticScript.StartCoroutine(staticScript._ContinueVerifyPurchase(deviceID, purchaseData));
    }

    /// <summary>
    /// Same as _VerifyPurchaseComplete but with action continue. It sets IsContinueVerify, saves no
    /// waiting purchase and sends no signature.
    /// </summary>
    IEnumerator _ContinueVerifyPurchase(string deviceID, string purchaseData)
    {
        GameManager.IsContinueVerify = true;
        if (PlayerPrefs.HasKey("makeTokenNumber"))
        {
            int _tokenNo = PlayerPrefs.GetInt("makeTokenNumber");
            _tokenNo++;
            PlayerPrefs.SetInt("makeTokenNumber", _tokenNo);
        }
        else
            PlayerPrefs.SetInt("makeTokenNumber", 0);
        Debug.Log("ContinueVerifyPurchase");
        WWWForm verifyForm = new WWWForm();
        verifyForm.AddField("action", "continue");
        verifyForm.AddField("purchasedata", purchaseData);
        verifyForm.AddField("tokentimes", PlayerPrefs.GetInt("makeTokenNumber"));
        verifyForm.AddField("deviceid", deviceID);
        WWW verifyWWW = new WWW(Common.verifyPurchaseURL, verifyForm);
        yield return verifyWWW;
        if (!string.IsNullOrEmpty(verifyWWW.error))
        {
            Debug.Log("ERROR php: " + verifyWWW.error);
        }
        else
        {
            if (CheckStringVerifyPurchase(verifyWWW.text))
            {
                Debug.Log("Verify Successfully: " + verifyWWW.text);
                GooglePurchase purchaseObj = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purchaseData));
                GoogleIAB.consumeProduct(purchaseObj.productId);
                ConfirmVerifyPurchase(deviceID);
            }
            else
            {
                Debug.Log("Verify Fail: " + verifyWWW.text);
                GameManager.isFakePurchase = true;
                GooglePurchase purchaseObj = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(purchaseData));
                GoogleIAB.consumeProduct(purchaseObj.productId);
                ConfirmVerifyPurchase(deviceID);
            }
        }
    }

    public static void ConfirmVerifyPurchase(string deviceID)
    {
        if (GameManager.CheckInternetConnection())
            staticScript.StartCoroutine(staticScript._ConfirmVerifyPurchase(deviceID));
    }

    /// <summary>
    /// Sets the confirm flag to 1 and clears it only when the server's reply contains OK.
    /// </summary>
    IEnumerator _ConfirmVerifyPurchase(string deviceID)
    {
        PlayerData.SaveConfirmVerifyPurchase(1);
        Debug.Log("ConfirmVerifyPurchase");
        WWWForm verifyForm = new WWWForm();
        verifyForm.AddField("action", "confirm");
        verifyForm.AddField("deviceid", deviceID);
        WWW verifyWWW = new WWW(Common.verifyPurchaseURL, verifyForm);
        yield return verifyWWW;
        // A network error only logs, so the flag stays 1 and no retry is scheduled from here.
        if (!string.IsNullOrEmpty(verifyWWW.error))
        {
            Debug.Log("ERROR php: " + verifyWWW.error);
        }
        else
        {
            if (!verifyWWW.text.Contains("OK"))
            {
                Debug.Log("Confirm Fails");
                // A reply without OK retries every fifteen seconds through ConfirmVerifyPurchase.
                // The chain stops if the internet check fails.
                yield return new WaitForSeconds(15);
                ConfirmVerifyPurchase(deviceID);
            }
            else 
            {
                Debug.Log("Confirm Success");
                PlayerData.SaveConfirmVerifyPurchase(0);
            }
        }
    }

    public static void ClearVerifyPurchase(string deviceID)
    {
        if (GameManager.CheckInternetConnection())
            staticScript.StartCoroutine(staticScript._ClearVerifyPurchase(deviceID));
    }

    /// <summary>
    /// Asks the server to clear this device's verify state and retries every fifteen seconds until
    /// the reply contains OK. A network error ends the attempt without a retry.
    /// </summary>
    IEnumerator _ClearVerifyPurchase(string deviceID)
    {
        Debug.Log("ClearVerifyPurchase");
        WWWForm verifyForm = new WWWForm();
        verifyForm.AddField("action", "clear");
        verifyForm.AddField("deviceid", deviceID);
        WWW verifyWWW = new WWW(Common.verifyPurchaseURL, verifyForm);
        yield return verifyWWW;
        if (!string.IsNullOrEmpty(verifyWWW.error))
        {
            Debug.Log("ERROR Verify php: " + verifyWWW.error);
        }
        else
        {
            if (!verifyWWW.text.Contains("OK"))
            {
                Debug.Log("Clear Fails");
                yield return new WaitForSeconds(15);
                ClearVerifyPurchase(deviceID);
            }
            else
            {
                Debug.Log("Clear Success");
                // On success FirstStartGame is set to 0 and the counter key is removed, so the
                // next verification starts counting from 0 again.
                PlayerPrefs.SetInt("FirstStartGame", 0);
                PlayerPrefs.DeleteKey("makeTokenNumber");
            }
        }
    }

    /// <summary>
    /// Builds the expected reply by hashing the chained token followed by the fixed salt and OK,
    /// then compares the exact string. With no stored counter it uses 0, which makes the token the
    /// raw device identifier.
    /// </summary>
    bool CheckStringVerifyPurchase(string stringVerifyPurchase)
    {
        int makeTokenNumber = 0;
        if (PlayerPrefs.HasKey("makeTokenNumber"))
        {
            makeTokenNumber = PlayerPrefs.GetInt("makeTokenNumber");
        }
        string stringToMD5 = EncryptedPlayerPrefs.Md5(GenerateVerifyPurchaseToken(makeTokenNumber) + "<VERIFY_SALT>OK");
        if (stringToMD5 == stringVerifyPurchase) 
            return true;
        else
            return false;
    }

    /// <summary>
    /// Hashes the device identifier once per count, each time with the salt added. Count 0 returns
    /// the identifier itself, and count 2 returns Md5(Md5(id + salt) + salt).
    /// </summary>
    string GenerateVerifyPurchaseToken(int makeTokenNumber)
    {
        string textUDID = SystemInfo.deviceUniqueIdentifier;
        for (int i = 0; i < makeTokenNumber; i++)
        {
            textUDID = EncryptedPlayerPrefs.Md5(textUDID + "<VERIFY_SALT>");
        }
        return textUDID;
    }
    
    public static void CheckProfileExistOnDB(string profileName)
    {
        staticScript.StartCoroutine(staticScript.IECheckProfileExistOnDB(profileName));
    }

    /// <summary>
    /// Posts the profile name under the profieName field. Any reply containing OK raises success
    /// with true, and any other reply or an error raises the fail event.
    /// </summary>
    IEnumerator IECheckProfileExistOnDB(string profileName)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "load");
        wwwForm.AddField("profieName", profileName);

        WWW newWWW = new WWW("http://game-backend.example/profile/multi_profile.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnCheckProfileFail != null) OnCheckProfileFail();
        }
        else
        {
            if (newWWW.text.Contains("OK"))
            {
                if (OnCheckProfileSuccess != null) OnCheckProfileSuccess(true);
            }
            else 
            {
                if (OnCheckProfileFail != null) OnCheckProfileFail();
            }
        }
    }

    public static void SaveTokenOnDB(string deviceID, string tokenID)
    {
        SaveTokenOnDB(deviceID, tokenID, false);
    }
    
    /// <summary>
    /// isDelete is sent as 1 or 0. The two-argument overload always sends 0.
    /// </summary>
    public static void SaveTokenOnDB(string deviceID, string tokenID, bool isDelete)
    {
        staticScript.StartCoroutine(staticScript.IESaveTokenOnDB(deviceID, tokenID, isDelete));
    }

    IEnumerator IESaveTokenOnDB(string deviceID, string tokenID, bool isDelete)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "save_token");
        wwwForm.AddField("deviceID", deviceID);
        wwwForm.AddField("tokenID", tokenID);
        wwwForm.AddField("isDelete", (isDelete ? 1 : 0));
        // On platforms other than Android and iPhone the platform field is left out.
        if (Application.platform == RuntimePlatform.Android)
        {
            wwwForm.AddField("platform", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            wwwForm.AddField("platform", "ios");
        }

        WWW newWWW = new WWW("http://game-backend.example/cron_push/android_token_manager1.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnSaveTokenFail != null) OnSaveTokenFail();
        }
        else
        {
            if (newWWW.text.Contains("OK"))
            {
                if (OnSaveTokenSuccess != null) OnSaveTokenSuccess();
            }
            else
            {
                if (OnSaveTokenFail != null) OnSaveTokenFail();
            }
        }
    }

    public static void GetLastTimePush(string deviceID)
    {
        staticScript.StartCoroutine(staticScript.IEGetLastTimePush(deviceID));
    }

    /// <summary>
    /// Expects a reply that starts with OK followed by an integer, e.g. "OK1", which parses to 1
    /// and raises success with that value.
    /// </summary>
    IEnumerator IEGetLastTimePush(string deviceID)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "get_last_time_push");
        wwwForm.AddField("deviceID", deviceID);


        WWW newWWW = new WWW("http://game-backend.example/cron_push/android_token_manager1.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnGetLastTimePushFail != null) OnGetLastTimePushFail();
        }
        else
        {
            if (newWWW.text.Contains("OK"))
            {
                string result = newWWW.text;
                // A reply of just "OK", or text after OK that is not an integer, raises neither
                // success nor fail. Substring(2) assumes OK is at the start, even though only
                // Contains was checked.
                if (result.Length > 2)
                {
                    string lastTimePushSt = newWWW.text.Substring(2);
                    int isReceivePush = 0;
                    bool parseLastTimePushSuccess = int.TryParse(lastTimePushSt, out isReceivePush);
                    if (OnGetLastTimePushSuccess != null && parseLastTimePushSuccess) { OnGetLastTimePushSuccess(isReceivePush); }
                }
            }
            else
            {
                if (OnGetLastTimePushFail != null) OnGetLastTimePushFail();
            }
        }
    }

    public static void GetUpdateVersion()
    {
        staticScript.StartCoroutine(staticScript.IEGetUpdateVersion());
    }

    /// <summary>
    /// Any reply without a network error is passed raw to the success event; its content is not
    /// checked.
    /// </summary>
    IEnumerator IEGetUpdateVersion()
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "get_update_version");

        WWW newWWW = new WWW("http://game-backend.example/notifyUpdateVersion/notifyUpdateVersion.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnGetUpdateVersionFail != null) OnGetUpdateVersionFail();
        }
        else
        {
            if (OnGetUpdateVersionSuccess != null) OnGetUpdateVersionSuccess(newWWW.text);
        }
    }

    public static void GetRankingInfo(string deviceID)
    {
        staticScript.StartCoroutine(staticScript.IEGetRankingInfo(deviceID));
    }

    /// <summary>
    /// As with the update version request, the raw ranking text goes to subscribers unchecked.
    /// </summary>
    IEnumerator IEGetRankingInfo(string deviceID)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "select");
        wwwForm.AddField("deviceID", deviceID);

        WWW newWWW = new WWW("http://game-backend.example/ranking/ranking.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnGetRankingInfoFail != null) OnGetRankingInfoFail();
        }
        else
        {
            if (OnGetRankingInfoSuccess != null) OnGetRankingInfoSuccess(newWWW.text);
        }
    }

    public static void UpdateScoreRanking(string deviceID, string userName, int posittion)
    {
        staticScript.StartCoroutine(staticScript.IEUpdateScoreRanking(deviceID, userName, posittion));
    }

    /// <summary>
    /// Posts the name and position for this device. Any reply that is not a network error is logged
    /// and passed on, but only when a subscriber exists.
    /// </summary>
    IEnumerator IEUpdateScoreRanking(string deviceID, string userName, int posittion)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "update");
        wwwForm.AddField("deviceID", deviceID);
        wwwForm.AddField("name", userName);
        wwwForm.AddField("posittion", posittion);

        WWW newWWW = new WWW("http://game-backend.example/ranking/ranking.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnUpdateScoreRankingFail != null) OnUpdateScoreRankingFail();
        }
        else
        {
            if (OnUpdateScoreRankingSuccess != null)
            {
                Debug.Log("OnUpdateScoreRankingSuccess: " + newWWW.text); 
                OnUpdateScoreRankingSuccess(newWWW.text);
            }
        }
    }

    public static void CheckReceiveReward(string deviceID)
    {
        staticScript.StartCoroutine(staticScript.IECheckReceiveReward(deviceID));
    }

    /// <summary>
    /// Uses the same ranking script with action check_reward; subscribers get the raw reply text.
    /// </summary>
    IEnumerator IECheckReceiveReward(string deviceID)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("action", "check_reward");
        wwwForm.AddField("deviceID", deviceID);

        WWW newWWW = new WWW("http://game-backend.example/ranking/ranking.php", wwwForm);

        yield return newWWW;

        if (!string.IsNullOrEmpty(newWWW.error))
        {
            if (OnCheckReceiveRewardFail != null) { OnCheckReceiveRewardFail(); }
        }
        else
        {
            if (OnCheckReceiveRewardSuccess != null) { OnCheckReceiveRewardSuccess(newWWW.text); }
        }
    }
}
