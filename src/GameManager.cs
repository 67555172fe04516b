/*
 * Keeps one persistent object alive across scenes. It holds the player's profile state, drives
 * scene loading, draws the global IMGUI overlays, and receives purchase, ad, reward and push
 * callbacks. Awake stores the instance in a static reference, and almost every static property and
 * method reads and writes that instance, so nothing here may be used before Awake has run. Scene
 * changes go through OnSceneLoading, then the IELoadScene coroutine, then Update, which waits for
 * the load to finish, then OnSceneLoaded. While a load is in progress, Photon sending and the
 * message queue are paused. Upgrade unlock flags are packed as decimal digits into one int per
 * tank and unpacked again whenever they are read or changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;
using System.Security.Cryptography;

/// <summary>
/// Implements the ad-network callback interfaces. A tap on either the ad view or the interstitial
/// ends up in OnTap, which pays the same 50-screw reward.
/// </summary>
public class GameManager : MonoBehaviour, ITapForTapAppWall, ITapForTapAdView, ITapForTapInterstitial {

    /// <summary>
    /// The one shared instance, set in Awake. The static accessors throw NullReferenceException
    /// while it is null, except IsInRaceTest and IsAdColonyInited, which return fixed values.
    /// </summary>
    private static GameManager staticScript;
    public GUISkin skin;
    public GameObject networkControllerManagerObj;
    public delegate void NotificationClose();
    /// <summary>
    /// Invoked by Update on a back-key release, but only when neither the notification window nor
    /// the simple popup was open to take that key press first.
    /// </summary>
    public static Action ClickedPhoneBackButton;
    private bool _isWeakDevice = false;
    private int difficulty = 0;
    public bool isDebugMode = true;

    public bool isInRaceTest = false;


    /// <summary>
    /// Exposed through CurrentVersion. Start logs it next to the version stored in PlayerData.
    /// </summary>
    public int currentVersion = 102;

    public string androidSubVersion = "1.4.2";

    private DateTime _currentParseTime;
    /// <summary>
    /// Stores Gold and Screws under slot keys 847 and 853. It must exist before either property is
    /// touched, which is why Awake creates it before resetting them.
    /// </summary>
    private EncryptedData encryptor;
    /// <summary>
    /// Target scene for the pass-through scene 13. OnSceneLoaded loads this index when scene 13
    /// finishes loading.
    /// </summary>
    private int upcomingScene = 0;
    private int currentSceneIndex = 0;
    private bool isShopping = false;
    private int _currentMapID = 1;
    private int _listMapDifficulty = 0;
    /// <summary>
    /// Set by IELoadScene and IEResetScene. Update polls it every frame until isDone, then sets it
    /// back to null.
    /// </summary>
    private AsyncOperation loadAsyncOperation;
    private bool isLoadingLevel = false;
    private bool isFullScreenLoading = false;

    /// <summary>
    /// Chooses which small loading window OnGUI uses. It is true only until the first scene
    /// finishes loading, so the first load shows the lower window and later loads show the centred
    /// one.
    /// </summary>
    private bool isTouchSceneLevel = true;
    /// <summary>
    /// Client numbers the master still waits on to finish loading an in-game scene. When it
    /// empties, OnClientLoadedLevel sets _isAllClientsConnected.
    /// </summary>
    private List<int> loadingClients = new List<int>();
    /// <summary>
    /// Client numbers whose game models are not yet created. When it empties, the master starts the
    /// race countdown in OnGameModelCreated.
    /// </summary>
    private List<int> creatingGameObject = new List<int>();
    /// <summary>
    /// Client numbers that have not yet locked a tank choice. IELoadScene refills it with
    /// 0..NumberOfPlayers-1 on the master.
    /// </summary>
    public List<int> choosingTankClients = new List<int>();
    public List<int> disconnectedClients = new List<int>();
    /// <summary>
    /// Seconds the ping check in Update waits before it marks the device offline.
    /// </summary>
    private float timeOut = 5.0f;
    private int _numberOfPlayers = 1;
    private int _networkNumber = 0;
    private bool isConnectedToInternet = false;
    private bool isCheckingNetwork = false;
    private Ping googlePing;
    private float timeSinceStartCheckInternet = 0.0f;
    public TextAsset vnIPText;
    private string _profileID = string.Empty;
    private int _gold = 0;
    /// <summary>
    /// Holds the real value plus 29, so a fresh instance reads back as 0 through ForCheckGold.
    /// </summary>
    private int _checkGold = 29; // Set mac dinh de 29

    private int _medalCount = 1;
    private List<int> _unlockedTanks = new List<int>();
    /// <summary>
    /// Number of upgrade digits packed into each weapon int. A value of 5 puts upgrade 0 in the
    /// 10000 place and upgrade 4 in the units place.
    /// </summary>
    private int maxNumberOfUpgrade = 5;

    /// <summary>
    /// Per-tank arrays indexed by tank number. Each of the three unlock/trial arrays holds a
    /// digit-packed int produced by GetCombinedUnlocksWeaponValue.
    /// </summary>
    private int[] _currentWeaponForTanks = new int[Common.tankNames.Length];
    private int[] _unlockedWeaponForTanks = new int[Common.tankNames.Length];
    private int[] _trialWeaponForTanks = new int[Common.tankNames.Length];
    private int[] _usedTrialWeaponForTanks = new int[Common.tankNames.Length];

    /// <summary>
    /// Rows are tank numbers and columns are upgrades. InitTankStats fills rows 1..5 only, so row 0
    /// stays null.
    /// </summary>
    private TankStat[,] tankStats = new TankStat[6, 5];
    /// <summary>
    /// Each entry is a triple: tank number, upgrade number, token count. SetTokenForTank and
    /// GetTokenForTank keep at most one entry per tank/upgrade pair.
    /// </summary>
    private List<int[]> tankTokens = new List<int[]>();
    private int[] numberOfMapDodgeSuccess;
    private int numberDodSuccessSequence = 0;
    private bool isUseArchiementNitro = false;
    private List<int[]> _highscoreEachStages = new List<int[]>();
    private Dictionary<string, int> winnerCarsInfo = new Dictionary<string, int>();
    private int[] starNumberForMaps = new int[8];
    private bool wasViewTutorial = false;
    private float distanceCoverIndex = 0f;
    private int typeController;
    private int _currentMapStar = 0;

    public TextAsset dailyMissionText;
    public TextAsset descriptionAchievementText;
    /// <summary>
    /// Filled by InitDailyMisionDB near the end of Start, after the 5-second wait, so it is empty
    /// before then.
    /// </summary>
    private List<DailyMission> dailyMissionDB = new List<DailyMission>();
    private List<KeyValuePair<string, int>> _highscoreByAllUsers = new List<KeyValuePair<string, int>>();
    private int[] winNumberOfMaps = new int[8];

    private int dodgeDropTime = 0;
    private int normalKillTime = 0;
    private int dropKillTime = 0;
    private int homingKillTime = 0;
    private int globalKillTime = 0;
    private int gunKillTime = 0;

    public Texture loadingTex;
    public Texture dotTex;
    private float drawDotTime = 0.1f;
    private int dotTime = 0;

    public Texture fullScreenLoadingBGTex;
    public Texture fullScreenLoadingBorderTex;
    public Texture fullScreenLoadingBarTex;

    public Texture[] rightPopupTexes;

    public Rect loadingStatusRect;
    public Rect loadingStatus2Rect;
    private Rect fullScreenLoadingRect;
    private Rect fullScreenLoadingBorderRect;
    /// <summary>
    /// Ten cell rectangles, relative to the loading border group. DrawFSLoadingStatus draws the
    /// first stepLoaded of them.
    /// </summary>
    private Rect[] fullScreenLoadingBarRects;

    private Rect yesnoLabelRect;
    private Rect fullscreenRect;
    private Rect yesnoBGRect;
    private Rect yesButtonRect;
    private Rect yesLeftButtonRect;
    private Rect yesRightButtonRect;

    private bool _isAllClientsConnected = false;
    private bool _isAllGameModelCreated = false;
    private bool _isMultiplay = false;
    private bool _isDeathMap = false;
    /// <summary>
    /// Build indexes of race scenes. A scene's position in this array becomes CurrentMapID, so
    /// scene 4 gives map 0 and scene 12 gives map 6.
    /// </summary>
    private int[] ingameSceneIndexes;

    private int _selectedDeathmatchTankNumber = 0;
    private int _selectedDeathmatchTankUpgrade = 0;
    private int _screws = 0;
    private bool _isRequestingProduct = true;
    private bool _purchaseDone = false;
    private int _lastPurchaseAmount = 0;
    private bool canMakePayments;

    private string _purchaseFailErrorString = string.Empty;
    private string _purchaseCancelErrorString = string.Empty;

    public static System.Action<string> tapjoyViewClosed;


    private int currentChartboostPos = 0;
    private bool isChartboostInterstitialCached = false;
    private bool _isRewardAdsAvailable = false;
    private bool _isCheckingReward = false;
    /// <summary>
    /// Counts ad opportunities. Only every tryPerAds-th call to TryToDisplayAd actually shows an
    /// interstitial.
    /// </summary>
    private float noAdDisplayCount;
    public static bool isDemoJapan = false;
    private bool checkedUseWebview = false;
    private float tryPerAds = 3f;
    private bool _isAdEnabled = true;

    private bool _isAdColonyPlaying = false;
    private bool _isAdColonyInited = false;
    /// <summary>
    /// Consulted in Update, but the local flag taken from it is overwritten with true before it is
    /// used.
    /// </summary>
    private int[] preloadModelMaps = new int[] { 3, 12 };

    private bool _isContinueVerify = false;

    public GoogleAnalyticsV3 googleAnalytics;

    public static List<StoreKitProduct> _products = new List<StoreKitProduct>();

    public static List<GameObject> mapThemeSoundObjs = new List<GameObject>();

    public static bool isFakePurchase = false;

    /// <summary>
    /// Run only when the OK button is pressed. The Cancel button and the back key close the
    /// notification without calling it.
    /// </summary>
    private NotificationClose notificationCloseCallback = null;
    private bool isShowingNotification = false;
    /// <summary>
    /// Seconds left to show the right-side notice. Update counts it down, and OnGUI draws the
    /// notice while it is positive.
    /// </summary>
    private float rightSideNoticeDuration = 0f;
    private bool notificationHasCancel = false;
    private string notificationString;
    private string rightNotificationString;
    private GUIStyle rightNotificationStyle;
    /// <summary>
    /// Index into rightPopupTexes, chosen by the caller of ShowRightSideNotification. It has to be
    /// within that array's bounds.
    /// </summary>
    private int notificationLevel = 0;
    Rect unlockWindow;
    Rect loadingStatusWindowRect;
    Rect unlockWindowSmallRect;

    /// <summary>
    /// Set true in Awake and cleared in OnProductListReceived, so callers can tell whether the
    /// store product list has arrived yet.
    /// </summary>
    public static bool IsRequestingProduct
    {
        get
        {
            return staticScript._isRequestingProduct;
        }

        set
        {
            staticScript._isRequestingProduct = value;
        }
    }

    /// <summary>
    /// Set by the purchase success, failure and cancel callbacks. Callers poll it to learn that a
    /// store flow has ended.
    /// </summary>
    public static bool PurchaseDone
    {
        get
        {
            return staticScript._purchaseDone;
        }

        set
        {
            staticScript._purchaseDone = value;
        }
    }

    public static int LastPurchaseAmount
    {
        get
        {
            return staticScript._lastPurchaseAmount;
        }

        set
        {
            staticScript._lastPurchaseAmount = value;
        }
    }






    Texture bgmBlackTex;
    Texture yesnoBGTex;

    bool isDrawingPopup = false;
    string popupContent;
    GUIStyle yesNoLabel;

    int currentMapIndex = 0;

    bool isFirstTimeRunApp = false;
    string tokenIDAndroid = string.Empty;
    string tokenIDIOS = string.Empty;
    public bool IsFirstTimeRunApp
    {
        get
        {
            return isFirstTimeRunApp;
        }

        set
        {
            isFirstTimeRunApp = value;
        }
    }

    public string TokenIDAndroid
    {
        get
        {
            return tokenIDAndroid;
        }

        set
        {
            tokenIDAndroid = value;
        }
    }

    public string TokenIDIOS
    {
        get
        {
            return tokenIDIOS;
        }

        set
        {
            tokenIDIOS = value;
        }
    }

    /// <summary>
    /// Counts down in Update. When it drops below zero, a push-status request is sent and the
    /// counter is reset to timeCheckPush.
    /// </summary>
    float timeCheckPushCountDown = 0;
    /// <summary>
    /// Keeps at most one push-status request in flight. It is set when a request is sent and
    /// cleared by either the success or the fail callback.
    /// </summary>
    bool isInProcessCheckTimeLastPush = false;

    float timeCheckPush = 5f;
    bool isShowPopupCallJoinMultil = false;
    bool isShowPopupUpdateVersion = false;
    string popupUpdateVersionContent;
    bool isShowRanking = false;

    public Texture popupPushTex;

    Rect rectGroupPopupPush;
    Rect rectPopupPush;
    Rect rectBtnClosePopupPush;
    Rect rectlblPopupPush;
    Rect rectPopupOkButton;
    Rect rectPopupCancelButton;

    GUIStyle lblPopupPushStyle;
    GUIStyle popupButtonStyle;

    /// <summary>
    /// Retry budget for the inventory query. Each failure uses one, so a starting value of 10
    /// allows at most 9 retries.
    /// </summary>
    int tryRequestTimes = 10;

    public void OnTapAd()
    {
        OnTap();
    }

    public void OnReceiveAd() { }
    public void OnFailToReceiveAd(string reason) { }

    public void OnReceive() { }
    public void OnShow() { }
    /// <summary>
    /// Tap reward: adds 50 screws, saves the profile right away so the reward is persisted, and
    /// shows a modal notice.
    /// </summary>
    public void OnTap()
    {
        Screws += 50;
        PlayerData.SaveProfile(ProfileID);
        ShowNotification("You have been rewarded 50 screws");
    }

    public void OnDismiss() { }
    public void OnFail(string reason)
    {
        Debug.LogError("AppWall fail " + reason);
    }


    #region Get/Set

    public static GUISkin Skin
    {
        get
        {
            return staticScript.skin;
        }
    }

    public static bool IsWeakDevice
    {
        get
        {
            return staticScript._isWeakDevice;
        }
    }

    public static int Difficulty
    {
        get
        {
            return staticScript.difficulty;
        }
        set
        {
            staticScript.difficulty = value;
        }
    }

    public static GameManager StaticSript
    {
        get
        {
            return staticScript;
        }
        set
        {
            staticScript = value;
        }
    }

    public static bool IsDebugMode
    {
        get
        {
            return staticScript.isDebugMode;
        }

        set
        {
            staticScript.isDebugMode = value;
        }
    }

    /// <summary>
    /// Returns true when no instance exists yet, so code that runs before Awake behaves as if it
    /// were in race-test mode.
    /// </summary>
    public static bool IsInRaceTest
    {
        get
        {
            if (staticScript == null)
                return true;
            else
                return staticScript.isInRaceTest;
        }
    }

    public static int CurrentVersion
    {
        get
        {
            return staticScript.currentVersion;
        }
    }

    public static DateTime CurrentParseTime
    {
        get
        {
            return staticScript._currentParseTime;
        }
    }

    public static string SubVersion
    {
        get
        {
            return staticScript.androidSubVersion;
        }
    }

    public static int CurrentSceneIndex
    {
        get
        {
            return staticScript.currentSceneIndex;
        }

        set
        {
            staticScript.currentSceneIndex = value;
        }
    }

    public static bool IsShopping
    {
        get
        {
            return staticScript.isShopping;
        }
        set
        {
            staticScript.isShopping = value;
        }
    }

    public static int CurrentMapID
    {
        get
        {
            return staticScript._currentMapID;
        }
        set
        {
            staticScript._currentMapID = value;
        }
    }

    public static int ListMapDifficulty
    {
        get
        {

            return staticScript._listMapDifficulty;
        }
        set
        {
            staticScript._listMapDifficulty = value;
        }
    }

    /// <summary>
    /// Logs every assignment through this property. Internal scene-loading code writes the field
    /// directly, so those writes are not logged.
    /// </summary>
    public static bool IsLoadingLevel
    {
        get
        {
            return staticScript.isLoadingLevel;
        }
        set
        {
            Debug.LogError("Set loading " + value);
            Debug.Log("Set loading " + value);
            staticScript.isLoadingLevel = value;
        }
    }

    public static int NetworkNumber
    {
        get
        {
            return staticScript._networkNumber;
        }
        set
        {
            Debug.Log("Assign network number: " + value);
            staticScript._networkNumber = value;
        }
    }

    public static int NumberOfPlayers
    {
        get
        {
            return staticScript._numberOfPlayers;
        }

        set
        {
            staticScript._numberOfPlayers = value;
        }
    }

    public static string ProfileID
    {
        get
        {
            return staticScript._profileID;
        }

        set
        {
            Debug.Log("_profileID: " + value);
            staticScript._profileID = value;
        }
    }

    /// <summary>
    /// Reads and writes the encrypted slot. Any assignment, including the resets to 0 in Awake and
    /// ClearProfile, also opens the gold/screw panel if it is hidden.
    /// </summary>
    public static int Gold
    {
        get
        {
            return staticScript.encryptor.GetInt(847);
        }

        set
        {
            if (!GoldAndScrewPanelUI.IsShowing)
            {
                GoldAndScrewPanelUI.ShowPanel();
            }
            staticScript.encryptor.SetInt(847, value);
        }
    }

    /// <summary>
    /// Offsets by 29 in both directions, so setting 100 stores 129 and reading gives 100 again.
    /// Reward paths add the same amount to Gold and to this value.
    /// </summary>
    public static int ForCheckGold
    {
        get
        {
            return staticScript._checkGold - 29;
        }
        set
        {
            staticScript._checkGold = value + 29;
        }
    }

    public static int MedalCount
    {
        get
        {
            return staticScript._medalCount;
        }
        set
        {
            staticScript._medalCount = value;
        }
    }

    public static List<int> UnlockedTanks
    {
        get
        {
            return staticScript._unlockedTanks;
        }

        set
        {
            staticScript._unlockedTanks = value;
        }
    }

    public static int[] NumberOfMapDodgeSuccess
    {
        get
        {
            return staticScript.numberOfMapDodgeSuccess;
        }

        set
        {
            staticScript.numberOfMapDodgeSuccess = value;
        }
    }

    public static int NumberDodSuccessSequence
    {
        get
        {
            return staticScript.numberDodSuccessSequence;
        }

        set
        {
            staticScript.numberDodSuccessSequence = value;
        }
    }

    public static bool IsUseArchiementNitro
    {
        get
        {
            return staticScript.isUseArchiementNitro;
        }

        set
        {
            staticScript.isUseArchiementNitro = value;
        }
    }

    public static int[] CurrentWeaponForTanks
    {
        get
        {
            return staticScript._currentWeaponForTanks;
        }

        set
        {
            staticScript._currentWeaponForTanks = value;
        }
    }

    public static int[] UnlockedWeaponForTanks
    {
        get
        {
            return staticScript._unlockedWeaponForTanks;
        }

        set
        {
            staticScript._unlockedWeaponForTanks = value;
        }
    }

    public static int[] TrialWeaponForTanks
    {
        get
        {
            return staticScript._trialWeaponForTanks;
        }

        set
        {
            staticScript._trialWeaponForTanks = value;
        }
    }

    public static int[] UsedTrialWeaponForTanks
    {
        get
        {
            return staticScript._usedTrialWeaponForTanks;
        }

        set
        {
            staticScript._usedTrialWeaponForTanks = value;
        }
    }

    public static TankStat[,] UserTankStats
    {
        get
        {
            return staticScript.tankStats;
        }
        set
        {
            staticScript.tankStats = value;
        }
    }

    public static List<int[]> TankTokens
    {
        get
        {
            return staticScript.tankTokens;
        }
        set
        {
            staticScript.tankTokens = value;
        }
    }

    public static List<int[]> HighscoreEachStages
    {
        get
        {
            return staticScript._highscoreEachStages;
        }
        set
        {
            staticScript._highscoreEachStages = value;
        }
    }

    public static Dictionary<string, int> WinnerCarsInfo
    {
        get
        {
            return staticScript.winnerCarsInfo;
        }
        set
        {
            staticScript.winnerCarsInfo = value;
        }
    }

    public static bool WasViewTutorial
    {
        get
        {
            return staticScript.wasViewTutorial;
        }
        set
        {
            staticScript.wasViewTutorial = value;
        }
    }

    public static float DistanceCoverIndex
    {
        get
        {
            return staticScript.distanceCoverIndex;
        }
        set
        {
            staticScript.distanceCoverIndex = value;
        }
    }

    public static int TypeController
    {
        get
        {
            return staticScript.typeController;
        }
        set
        {
            staticScript.typeController = value;
        }
    }

    public static int[] StarNumberForMaps
    {
        get
        {
            return staticScript.starNumberForMaps;
        }
        set
        {
            staticScript.starNumberForMaps = value;
        }
    }

    public static int CurrentMapStar
    {
        get
        {
            return staticScript._currentMapStar;
        }
        set
        {
            staticScript._currentMapStar = value;
        }
    }

    
    public static List<DailyMission> DailyMissionDB
    {
        get
        {
            return staticScript.dailyMissionDB;
        }
    }

    public static TextAsset DescriptionAchievementText
    {
        get
        {
            return staticScript.descriptionAchievementText;
        }
        set
        {
            staticScript.descriptionAchievementText = value;
        }
    }

    public static List<KeyValuePair<string, int>> HighscoreByAllUsers
    {
        get
        {
            return staticScript._highscoreByAllUsers;
        }
        set
        {
            staticScript._highscoreByAllUsers = value;
        }
    }

    public static int[] WinNumberOfMaps
    {
        get
        {
            return staticScript.winNumberOfMaps;
        }
        set
        {
            staticScript.winNumberOfMaps = value;
        }
    }

    public static int DodgeDropTime
    {
        get
        {
            return staticScript.dodgeDropTime;
        }

        set
        {
            staticScript.dodgeDropTime = value;
        }
    }

    public static int NormalKillTime
    {
        get
        {
            return staticScript.normalKillTime;
        }

        set
        {
            staticScript.normalKillTime = value;
        }
    }

    public static int DropKillTime
    {
        get
        {
            return staticScript.dropKillTime;
        }

        set
        {
            staticScript.dropKillTime = value;
        }
    }

    public static int HomingKillTime
    {
        get
        {
            return staticScript.homingKillTime;
        }

        set
        {
            staticScript.homingKillTime = value;
        }
    }

    public static int GlobalKillTime
    {
        get
        {
            return staticScript.globalKillTime;
        }

        set
        {
            staticScript.globalKillTime = value;
        }
    }

    public static int GunKillTime
    {
        get
        {
            return staticScript.gunKillTime;
        }

        set
        {
            staticScript.gunKillTime = value;
        }
    }

    /// <summary>
    /// Also true whenever Photon is not connected, so offline play never waits on client loading.
    /// </summary>
    public static bool IsAllClientsConnected
    {
        get
        {
            return staticScript._isAllClientsConnected || !PhotonNetwork.connected;
        }
        set
        {
            staticScript._isAllClientsConnected = value;
        }
    }

    public static int Screws
    {
        get
        {
            return staticScript.encryptor.GetInt(853);
        }
        set
        {
            staticScript.encryptor.SetInt(853, value);
        }
    }

    public static bool CanMakePayment
    {
        get
        {
            return staticScript.canMakePayments;
        }
        set
        {
            staticScript.canMakePayments = value;
        }
    }

    public static string PurchaseFailErrorString
    {
        get
        {
            return staticScript._purchaseFailErrorString;
        }
        set
        {
            staticScript._purchaseFailErrorString = value;
        }
    }

    public static string PurchaseCancelErrorString
    {
        get
        {
            return staticScript._purchaseCancelErrorString;
        }
        set
        {
            staticScript._purchaseCancelErrorString = value;
        }
    }

    public static bool IsRewardAdsAvailable
    {
        get
        {
            return staticScript._isRewardAdsAvailable;
        }
        set
        {
            staticScript._isRewardAdsAvailable = value;
        }
    }

    public static bool IsCheckingReward
    {
        get
        {
            return staticScript._isCheckingReward;
        }
        set
        {
            staticScript._isCheckingReward = value;
        }
    }

    public static bool CheckedUseWebView
    {
        get
        {
            return staticScript.checkedUseWebview;
        }
        set
        {
            staticScript.checkedUseWebview = value;
        }
    }

    public static bool IsAdEnabled
    {
        get
        {
            return staticScript._isAdEnabled;
        }
        set
        {
            staticScript._isAdEnabled = value;
        }
    }

    public static bool IsAdColonyPlaying
    {
        get
        {
            return staticScript._isAdColonyPlaying;
        }
        set
        {
            staticScript._isAdColonyPlaying = value;
        }
    }

    /// <summary>
    /// Returns false instead of throwing when no instance exists yet.
    /// </summary>
    public static bool IsAdColonyInited
    {
        get
        {
            if (staticScript == null)
                return false;
            else
                return staticScript._isAdColonyInited;
        }
        set
        {
            staticScript._isAdColonyInited = value;
        }
    }

    public static bool IsContinueVerify
    {
        get
        {
            return staticScript._isContinueVerify;
        }
        set
        {
            staticScript._isContinueVerify = value;
        }
    }

    public static GoogleAnalyticsV3 GoogleAnalytics
    {
        get
        {
            return staticScript.googleAnalytics;
        }
    }

    public static bool IsShowingNotification
    {
        get
        {
            return staticScript.isShowingNotification;
        }
    }

    public static int CurrentMapIndex
    {
        get
        {
            return staticScript.currentMapIndex;
        }
        set
        {
            staticScript.currentMapIndex = value;
        }
    }

    /// <summary>
    /// Returns 5 in both the multiplayer and single-player cases.
    /// </summary>
    public static int NumberOfCarPerMatch
    {
        get
        {
            if (IsMultiplay)
                return 5;
            return 5;
        }
    }

    #endregion

    /// <summary>
    /// Plays the intro movie, then sets up the singleton. The encryptor must be created and
    /// staticScript assigned before Screws, Gold and InitTankStats run, because they all go through
    /// the static accessors. Gold and screws are zeroed here, and Start loads the saved profile
    /// afterwards. Quality, frame rate and camera far plane are set per platform; the iPhone branch
    /// changes nothing.
    /// </summary>
    private void Awake()
    {
        try
        {
            // Any exception from the movie call is logged and swallowed, so a missing or
            // unplayable movie does not stop the rest of Awake.
            Handheld.PlayFullScreenMovie("3s_end.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Cant play video " + e.Message);
        }

		var www = new WWW("http://google.com");

        currentSceneIndex = 0;

        encryptor = new EncryptedData();

        mapThemeSoundObjs.Clear();
        staticScript = this;

        // Keeps this object, and everything the statics point to, alive across every LoadLevel
        // call.
        DontDestroyOnLoad(gameObject);

        ingameSceneIndexes = new int[] { 4, 5, 6, 7, 8, 9, 12 };

        numberOfMapDodgeSuccess = new int[7];
        for (int i = 0; i < 7; i++)
        {
            numberOfMapDodgeSuccess[i] = 0;
        }

        // Stops the screen from dimming or locking during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        _isRequestingProduct = true;

        CheckInternetConnection();

        Screws = 0;
        Gold = 0;
        if (Application.platform == (RuntimePlatform.IPhonePlayer))
        {
        }
        else if (Application.platform == (RuntimePlatform.Android))
        {
            // Android API level 14 or higher gets the higher quality level and a 200-unit far
            // plane. Older devices get quality 0 and a 100-unit far plane. Both run at a 60 fps
            // target.
            if (Utility.GetAPILevel(SystemInfo.operatingSystem) >= 14)
            {
                Application.targetFrameRate = 60;
                QualitySettings.SetQualityLevel(3);
                CameraControl.ChildCamera.camera.far = 200f;
            }
            else
            {
                QualitySettings.SetQualityLevel(0);
                CameraControl.ChildCamera.camera.far = 100f;
                Application.targetFrameRate = 60;
            }

            GoogleIAB.setAutoVerifySignatures(true);
            GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");

            canMakePayments = true;

        }
        else if (Application.platform == (RuntimePlatform.WP8Player))
        {
            CameraControl.ChildCamera.camera.far = 100f;
            QualitySettings.SetQualityLevel(0);
            Physics.solverIterationCount = 2;
        }
        else if (Application.platform != (RuntimePlatform.WindowsEditor))
        {
            QualitySettings.SetQualityLevel(0);
            Application.targetFrameRate = 60;
            Time.fixedDeltaTime = 0.035f;
        }
        InitTankStats();
    }

    /// <summary>
    /// Subscribes to server time, push registration and push-status events. OnDisable removes
    /// exactly the same handlers, and the two lists must stay matched so no handler is left on a
    /// disabled object.
    /// </summary>
    void OnEnable()
    {
        ParseHandler.OnServerTimeLoaded += OnParseTimeUpdated;

        GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
        GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
        GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;

        PHPHandler.OnGetLastTimePushSuccess += OnGetLastTimePushSuccess;
        PHPHandler.OnGetLastTimePushFail += OnGetLastTimePushFail;
    }

    void OnDisable()
    {
        ParseHandler.OnServerTimeLoaded -= OnParseTimeUpdated;

        GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
        GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
        GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;

        PHPHandler.OnGetLastTimePushSuccess -= OnGetLastTimePushSuccess;
        PHPHandler.OnGetLastTimePushFail -= OnGetLastTimePushFail;
    }

    /// <summary>
    /// Runs over several frames. It loads the saved profile, decides between the tutorial and scene
    /// 11, builds rects, textures and styles, and then waits 5 seconds before starting ads and
    /// analytics. After that wait it applies PlayerPrefs defaults, resends uncommitted purchases to
    /// the server, registers for push, and loads the daily missions.
    /// </summary>
    IEnumerator Start()
    {
        ProfileID = PlayerData.GetCurrentProfile();

        if (!string.IsNullOrEmpty(ProfileID))
        {
            PlayerData.LoadProfile(ProfileID);
        }

        StartCoroutine(PingGoogle());

        // A missing key reads as 0, so a fresh install starts the in-game tutorial instead of
        // loading scene 11.
        if (PlayerPrefs.GetInt("hasPlayedNewTutorial") == 0)
            StartInGameTutorial();
        else
            LoadScene(11);

        isFirstTimeRunApp = PlayerData.IsLaunchAppFirstTime();

        if (isFirstTimeRunApp) PlayerData.SetLaunchAppFirstTime();

        int gameVersionFromPlayerData = PlayerData.GetCurrentGameVersion();

        Debug.Log("Current game version:" + CurrentVersion);
        Debug.Log("Current version from PlayerData:" + gameVersionFromPlayerData);

        InitRects();

        InitTexs();

        // Must come after InitRects, because the button font size is derived from
        // rectPopupOkButton's height. For a 40-pixel button the font size is 20.
        yesNoLabel = new GUIStyle(Skin.GetStyle("YesNoLabelWhite"));
        popupButtonStyle = new GUIStyle(skin.GetStyle("BgButton"));
        popupButtonStyle.fontSize = Mathf.RoundToInt(rectPopupOkButton.height * 0.5f);

        // Any stored value above 0 turns ads off for this session before ads are initialised
        // below.
        int adEnabledInt = EncryptedPlayerPrefs.GetInt("AdDisabled");

        if (adEnabledInt > 0)
        {
            IsAdEnabled = false;
        }

		yield return new WaitForSeconds (5);

        InitAdsAndAnalytics();

        if (!PlayerPrefs.HasKey("ShowTutorial"))
        {
            PlayerPrefs.SetInt("ShowTutorial", 1);
        }
        // Without a saved preference the control type defaults to 2. Otherwise the stored value is
        // used.
        if (!PlayerPrefs.HasKey("TypeController"))
        {
            typeController = 2;
        }
        else
        {
            typeController = PlayerPrefs.GetInt("TypeController");
        }

        // Resends an upgrade purchase that was saved locally but not yet confirmed, so the server
        // and the profile can catch up.
        string boughtString = PlayerData.GetUnCommitedUpgrade();

        if (!string.IsNullOrEmpty(boughtString))
        {
            PHPHandler.CommitBuy(boughtString);
        }

        string productTransactionString = PlayerData.GetUnCommitedProducts();

        if (!string.IsNullOrEmpty(productTransactionString))
        {
            PHPHandler.CommitRealMoneyTransaction(productTransactionString, EncryptedPlayerPrefs.GetInt("IsFake"));
        }


        GoogleCloudMessaging.register(Common.GCMSenderID);

        InitDailyMisionDB();
    }



    void InitTexs()
    {
        bgmBlackTex = (Texture)Resources.Load("Textures/GUI v2/MainMenu/boxes/bgr_black");
        yesnoBGTex = (Texture)Resources.Load("Textures/GUI v2/MainMenu/boxes/bgr_account_setting_store_bar");
    }

    /// <summary>
    /// Splits the text asset into lines and groups the lines between [EVENT_START] and [EVENT_END]
    /// into one DailyMission each. Lines starting with // are skipped anywhere. Each block can hold
    /// at most 100 lines, because that is the buffer size. Every data line must come after an
    /// [EVENT_START]; otherwise missionData is still null.
    /// </summary>
    void InitDailyMisionDB()
    {
        string[] rawData = dailyMissionText.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        DailyMission newDailyMission = null;

        string[] missionData = null;

        int index = 0;

        for (int i = 0; i < rawData.Length; i++)
        {
            if (rawData[i].StartsWith("//"))
                continue;

            if (rawData[i].Contains("[EVENT_START]"))
            {
                newDailyMission = new DailyMission();
                missionData = new string[100];
                index = 0;
                continue;
            }
            else if (rawData[i].Contains("[EVENT_END]"))
            {
                // Init receives the whole 100-slot buffer; slots past the last data line stay
                // null.
                newDailyMission.Init(missionData);

                dailyMissionDB.Add(newDailyMission);

                continue;
            }

            missionData[index] = rawData[i];

            index++;
        }
    }

    /// <summary>
    /// Sends the push registration id to the server, records that registration succeeded, and keeps
    /// the id on the instance.
    /// </summary>
    void registrationSucceededEvent(string registrationId)
    {
        Debug.Log("Registered!!! " + registrationId);
        PHPHandler.RegisterAndroidNotification(registrationId);
        EncryptedPlayerPrefs.SetInt("GCMRegisterd", 1);
        staticScript.TokenIDAndroid = registrationId;
    }

    void registrationFailedEvent(string error)
    {
        Debug.Log("registrationFailedEvent: " + error);
    }

    void notificationReceivedEvent(Dictionary<string, object> dict)
    {
    }

    /// <summary>
    /// A value of 1 asks for the multiplayer invitation popup, which ShowPopupCallJoinMultil
    /// suppresses during multiplayer. Either way the in-flight flag is cleared, so Update may send
    /// the next check.
    /// </summary>
    void OnGetLastTimePushSuccess(int isReceivePush)
    {
        if (isReceivePush == 1)
        {
            ShowPopupCallJoinMultil();
        }

        isInProcessCheckTimeLastPush = false;
    }

    void OnGetLastTimePushFail()
    {
        isInProcessCheckTimeLastPush = false;
    }

    void InitAndroidPush()
    {
		
    }

    void InitAdsAndAnalytics()
	{
		googleAnalytics.StartSession();
        FlurryAndroid.addUserCookie("unityid", SystemInfo.deviceUniqueIdentifier);

        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, true);
        FlurryAndroid.setLogEnabled(true);
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
    }



    /// <summary>
    /// Builds every screen-space rect from the current screen size, so it has to run before OnGUI
    /// draws anything. Sizes follow the source art ratios, for example 482-pixel-wide bar art and
    /// 196x56 buttons.
    /// </summary>
    void InitRects()
    {
        loadingStatusRect = new Rect(Screen.width * 0.2f, Screen.height * 0.4f, Screen.width * 0.6f, Screen.height * 0.2f);
        loadingStatus2Rect = new Rect(Screen.width * 0.2f, Screen.height * 0.77f, Screen.width * 0.6f, Screen.height * 0.2f);


        // Full-screen background is 4:3 of the screen width. The strip left below the 430/800 art
        // height holds the bar. On an 800x480 screen, layerHeight is 50, the bar is 480 wide and
        // about 29.9 tall, it starts at x 160, and its y is about 440, which centres it in that
        // strip.
        fullScreenLoadingRect = new Rect(0, 0f, Screen.width, Screen.width * 3 / 4f);
        float layerHeight = Screen.height - Screen.width * 430 / 800f;
        float barWidth = Screen.width * 0.6f;
        float loadingBorderHeight = barWidth * 30f / 482f;
        float loadingBorderX = (Screen.width - barWidth) / 2f;
        float loadingBorderY = Screen.height - (layerHeight - loadingBorderHeight) / 2f - loadingBorderHeight;

        fullScreenLoadingBorderRect = new Rect(loadingBorderX, loadingBorderY, barWidth, loadingBorderHeight);

        fullScreenLoadingBarRects = new Rect[10];
        // Cells start about 10 px in, step about 44.8 px and are about 63.7 px wide on a 480-px
        // bar, so they overlap. The tenth cell ends near 477 px, inside the bar.
        float startBarX = barWidth * 10 / 482f;
        float spaceBar = barWidth * 45 / 482f;
        float barCellWidth = barWidth * 64 / 482f;

        for (int i = 0; i < fullScreenLoadingBarRects.Length; i++)
        {
            fullScreenLoadingBarRects[i] = new Rect(startBarX + i * spaceBar, 0, barCellWidth, loadingBorderHeight);
        }

        float tempWindowSize = Screen.height * 0.5f;

        unlockWindow = new Rect((Screen.width - 2 * tempWindowSize) / 2f, (Screen.height - tempWindowSize) / 3f, 2 * tempWindowSize, tempWindowSize);

        float tempWindowSize2 = Screen.height * 0.3f;

        unlockWindowSmallRect = new Rect((Screen.width - tempWindowSize) / 2f, (Screen.height - tempWindowSize2) / 3f, tempWindowSize, tempWindowSize2);

        loadingStatusWindowRect = new Rect((Screen.width - tempWindowSize) / 2f, (Screen.height - tempWindowSize) / 3f, tempWindowSize, tempWindowSize);

        //popup Push rect
        float tempHeightPopup = Screen.height / 3;
        // Keeps the 596:169 art ratio. On a 480-px-high screen the popup is 160 tall and about 564
        // wide, centred on the screen.
        float tempWidthPopup = tempHeightPopup * 596f / 169f;

        rectGroupPopupPush = new Rect((Screen.width - tempWidthPopup) / 2, (Screen.height - tempHeightPopup) / 2, tempWidthPopup, tempHeightPopup);
        rectPopupPush = new Rect(0, 0, tempWidthPopup, tempHeightPopup);
        // Places the close button in the top-right corner. Its x fraction plus its width fraction
        // add up to about 1, so it ends at the popup's right edge.
        rectBtnClosePopupPush = new Rect((0.942953f) * tempWidthPopup, 0, 0.05704698f * tempWidthPopup, 0.05704698f * tempWidthPopup);
        rectlblPopupPush = new Rect(tempWidthPopup / 10, 0, tempWidthPopup * 9 / 10, tempHeightPopup);

        // OK sits below the popup group at 55% of its width. Cancel is then mirrored so that its
        // right edge lies at 45%, leaving a gap of 10% of the width between the two buttons.
        rectPopupOkButton.x = rectGroupPopupPush.x + rectGroupPopupPush.width * 0.55f;
        rectPopupOkButton.y = rectGroupPopupPush.y + rectGroupPopupPush.height + rectGroupPopupPush.height * 0.1f;
        rectPopupOkButton.width = rectGroupPopupPush.width * 0.3f;
        rectPopupOkButton.height = rectPopupOkButton.width * 56 / 196;
        rectPopupCancelButton = rectPopupOkButton;
        rectPopupCancelButton.x = rectGroupPopupPush.x + rectGroupPopupPush.width * 0.45f - rectPopupCancelButton.width;

        lblPopupPushStyle = new GUIStyle(skin.GetStyle("MiddleLabelSmall"));
        lblPopupPushStyle.alignment = TextAnchor.MiddleLeft;
        // Screen.height / 515 is integer division, so heights below 515 give a font size of 0, and
        // a 1080-px screen gives 2 * 25 = 50.
        lblPopupPushStyle.fontSize = Screen.height / 515 * 25;

        //Popup rect
        fullscreenRect = new Rect(0, 0, Screen.width, Screen.height);

        float yesnoWindowHeight = Screen.height * 0.6f;
        // Keeps the 920:600 art ratio of the popup. On a 480-px screen it is 288 tall and about
        // 442 wide.
        float yesnoWindowWidth = yesnoWindowHeight * 920 / 600;

        float yesnoButtonHeight = Screen.height * 0.1f;
        float yesnoButtonWidth = yesnoButtonHeight * 196 / 56;

        yesnoBGRect = new Rect(Screen.width / 2f - yesnoWindowWidth / 2f, Screen.height / 2f - yesnoWindowHeight / 2f, yesnoWindowWidth, yesnoWindowHeight);
        yesnoLabelRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.05f, yesnoBGRect.y + yesnoBGRect.height * 0.06f, yesnoBGRect.width * 0.9f, yesnoBGRect.height * 0.7f);
        yesButtonRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.5f - yesnoButtonWidth * 0.5f, yesnoBGRect.height * 0.81f + yesnoBGRect.y, yesnoButtonWidth, yesnoButtonHeight);
        yesLeftButtonRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.25f - yesnoButtonWidth * 0.5f, yesnoBGRect.height * 0.8f + yesnoBGRect.y, yesnoButtonWidth, yesnoButtonHeight);
        yesRightButtonRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.75f - yesnoButtonWidth * 0.5f, yesnoBGRect.height * 0.8f + yesnoBGRect.y, yesnoButtonWidth, yesnoButtonHeight);


        rightNotificationStyle = new GUIStyle(skin.label);
        rightNotificationStyle.alignment = TextAnchor.MiddleLeft;
    }

    public static bool IsShowPopupCallJoinMultil
    {
        get
        {
            return staticScript.isShowPopupCallJoinMultil;
        }

        set
        {
            staticScript.isShowPopupCallJoinMultil = value;
        }
    }

    public string PopupUpdateVersionContent
    {
        get
        {
            return this.popupUpdateVersionContent;
        }

        set
        {
            this.popupUpdateVersionContent = value;
        }
    }

    public static bool IsShowPopupUpdateVersion
    {
        get
        {
            return staticScript.isShowPopupUpdateVersion;
        }

        set
        {
            staticScript.isShowPopupUpdateVersion = value;
        }
    }

    public static bool IsShowRanking
    {
        get
        {
            return staticScript.isShowRanking;
        }

        set
        {
            staticScript.isShowRanking = value;
        }
    }

    public enum PopupNotifyType
    {
        CallJoinMultil,
        UpdateVersion,
        Ranking
    }

    /// <summary>
    /// Draws one of the three push-style popups with a close button, NO THANKS and YES, I WILL.
    /// Dismissing clears only the flag that belongs to popupType. The YES choice also opens the
    /// store page for UpdateVersion and Ranking. On the invitation popup, YES only closes it.
    /// </summary>
    private void DrawPopupNotify(PopupNotifyType popupType, string content)
    {
        // Label and close button are placed relative to this group. The two large buttons are
        // outside it and use screen coordinates.
        GUI.BeginGroup(rectGroupPopupPush);

        GUI.DrawTexture(rectPopupPush, popupPushTex);
        GUI.Label(rectlblPopupPush, content, lblPopupPushStyle);

        bool pressedNothanks = false;

        if (GUI.Button(rectBtnClosePopupPush, string.Empty, skin.GetStyle("NoBG")))
        {
            pressedNothanks = true;
        }

        GUI.EndGroup();

        if (GUI.Button(rectPopupCancelButton, "NO THANKS", popupButtonStyle))
        {
            pressedNothanks = true;
        }

        if (pressedNothanks)
        {
            switch (popupType)
            {
                case PopupNotifyType.CallJoinMultil:
                    IsShowPopupCallJoinMultil = false;
                    break;
                case PopupNotifyType.UpdateVersion:
                    IsShowPopupUpdateVersion = false;
                    break;
                case PopupNotifyType.Ranking:
                    IsShowRanking = false;
                    break;
                default:
                    break;
            }
        }

        if (GUI.Button(rectPopupOkButton, "YES, I WILL", popupButtonStyle))
        {
            switch (popupType)
            {
                case PopupNotifyType.CallJoinMultil:
                    {
                        IsShowPopupCallJoinMultil = false;
                        break;
                    }

                case PopupNotifyType.UpdateVersion:
                    {
                        IsShowPopupUpdateVersion = false;

                        switch (Application.platform)
                        {
                            case RuntimePlatform.Android:
                                Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                Application.OpenURL("https://itunes.apple.com/us/app/racing-tank-2/idYOUR_APP_STORE_ID");
                                break;
                            case RuntimePlatform.WP8Player:
                                Application.OpenURL("http://www.windowsphone.com/en-us/store/app/racing-tank/YOUR_WINDOWS_PHONE_APP_ID");
                                break;
                            default:
                                break;
                        }

                        break;
                    }

                case PopupNotifyType.Ranking:
                    {
                        IsShowRanking = false;
                        switch (Application.platform)
                        {
                            case RuntimePlatform.Android:
                                Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                Application.OpenURL("https://itunes.apple.com/us/app/racing-tank-2/idYOUR_APP_STORE_ID");
                                break;
                            case RuntimePlatform.WP8Player:
                                Application.OpenURL("http://www.windowsphone.com/en-us/store/app/racing-tank/YOUR_WINDOWS_PHONE_APP_ID");
                                break;
                            default:
                                break;
                        }

                        break;
                    }

                default:
                    break;
            }
        }

    }
    /// <summary>
    /// Does nothing during multiplayer, so an invitation is not shown while the player is already
    /// in a match.
    /// </summary>
    public static void ShowPopupCallJoinMultil()
    {
        if (!IsMultiplay)
        {
            IsShowPopupCallJoinMultil = true;
        }
    }
    
    public static void ShowPopupUpdateVersion()
    {
        IsShowPopupUpdateVersion = true;
    }
    
    public static void ShowPopupRanking()
    {
        IsShowRanking = true;
    }

    /// <summary>
    /// Overwrites any popup text already showing. Only one simple popup exists at a time.
    /// </summary>
    public static void ShowPopup(string content)
    {
        staticScript.popupContent = content;
        staticScript.isDrawingPopup = true;
    }

    #region ShowPopup

    /// <summary>
    /// Window callback for the modal notification. OK is centred unless a Cancel button is
    /// requested; then OK moves to 55% and Cancel sits to its left, ending at 45%. Button height
    /// follows the 196:56 art ratio, so a 300-px-wide window gives 90x25.7 buttons.
    /// </summary>
    void DrawNotification(int windowID)
    {
        GUI.depth = -9999;

        float buttonX = unlockWindow.width * 0.3f;
        float OKButtonX = (unlockWindow.width - buttonX) / 2f;
        float buttonY = buttonX * 56 / 196;

        float cancelButtonX = unlockWindow.width * 0.45f - buttonX;
        if (notificationHasCancel)
        {
            OKButtonX = unlockWindow.width * 0.55f;
        }

        GUI.Label(new Rect(unlockWindow.width * 0.1f, unlockWindow.height * 0.1f,
                                    unlockWindow.width - 2 * buttonY, unlockWindow.height * 0.7f), notificationString, skin.label);

        Rect OKButtonRect = new Rect(OKButtonX, unlockWindow.height - buttonY * 1.5f, buttonX, buttonY);

        if (GUI.Button(OKButtonRect, "OK", skin.GetStyle("IAPButton")))
        {
            isShowingNotification = false;

            if (notificationCloseCallback != null)
            {
                // The callback runs first. The main-menu state is forced only when a callback was
                // given; a plain notification leaves the menu state alone.
                notificationCloseCallback();

                MainMenuManager.ShowState = MainMenuState.main;
            }
        }

        if (notificationHasCancel)
        {
            Rect cancelButtonRect = OKButtonRect;
            cancelButtonRect.x = cancelButtonX;

            if (GUI.Button(cancelButtonRect, "CANCEL", skin.GetStyle("IAPButton")))
            {
                isShowingNotification = false;
            }
        }
    }

    /// <summary>
    /// Draws the texture for notificationLevel flush against the right edge at 20% of the screen
    /// height. The text starts 1.2 popup heights in from the texture's left edge, which leaves room
    /// for the art on the left.
    /// </summary>
    void DrawRighSideNotification()
    {
        GUI.depth = -9999;

        Texture popupTexture = rightPopupTexes[notificationLevel];
		Rect popupRect = new Rect(Screen.width - popupTexture.width, Screen.height * 0.2f, popupTexture.width, popupTexture.height);

        GUI.DrawTexture(popupRect, popupTexture);


        Rect labelRect = popupRect;
        labelRect.x = labelRect.x + labelRect.height * 1.2f;

        GUI.Label(labelRect, rightNotificationString, rightNotificationStyle);
    }

    /// <summary>
    /// Darkens the whole screen, then draws the dialog. The font is shrunk one step at a time until
    /// the text fits the label rect. The style keeps the smaller size on later frames, so the font
    /// only ever shrinks.
    /// </summary>
    void DrawPopupWindow(string content, string buttonText, int numberOfButton)
    {
        GUI.DrawTexture(fullscreenRect, bgmBlackTex);
        GUI.DrawTexture(yesnoBGRect, yesnoBGTex);

        float textHeight = yesNoLabel.CalcHeight(new GUIContent(content), yesnoLabelRect.width);

        while (textHeight > yesnoLabelRect.height)
        {
            yesNoLabel.fontSize--;
            textHeight = yesNoLabel.CalcHeight(new GUIContent(content), yesnoLabelRect.width);
        }

        GUI.Label(yesnoLabelRect, content, yesNoLabel);

        // The button itself is drawn without text; the label drawn over it afterwards supplies the
        // caption.
        if (GUI.Button(yesButtonRect, string.Empty, skin.GetStyle("BgButton")))
        {
            isDrawingPopup = false;
        }

        // Changes alignment on the skin's own style object, so other users of YesNoLabelWhite see
        // the centred alignment too.
        GUIStyle tempBtnStyle = skin.GetStyle("YesNoLabelWhite");
        tempBtnStyle.alignment = TextAnchor.MiddleCenter;

        // Render text "Yes - No"
        GUI.Label(yesButtonRect, buttonText, tempBtnStyle);
    }


    public static void DrawLoadingIcon()
    {
        staticScript.DrawLoadingStatus(0);
    }

    void DrawLoadingStatus(int windowID)
    {
        GUI.DrawTexture(new Rect(loadingStatusRect.width / 3f, loadingStatusRect.height / 2f,
                                loadingStatusRect.width / 3f, loadingStatusRect.height / 3f), loadingTex);
    }

    /// <summary>
    /// Fills up to 10 bar cells. One cell comes from scene progress, which is cast to int and so
    /// counts only at 1.0. One comes when texture downloads have stopped, one is added in every
    /// branch, and up to seven come from model/BGM loading. Test maps and scene 10 get all seven.
    /// Other scenes get the percentage scaled to 7, so 50% gives 3. The maximum is 10, which
    /// matches the cell array.
    /// </summary>
    void DrawFSLoadingStatus(int windowID)
    {
        GUI.DrawTexture(fullScreenLoadingRect, fullScreenLoadingBGTex);



        int stepLoaded = (int)loadAsyncOperation.progress;  // Scene

        if (!TankTextureManager.IsDownloadingResources())
        {
            stepLoaded++; // Background
        }

        if (System.Array.IndexOf(Common.testMaps, CurrentSceneIndex) >= 0)
        {
            stepLoaded++; // Models
            Debug.Log("istestmap");
            
        }
        else if (CurrentSceneIndex != 10)
        {
            stepLoaded++; // BGM
        }
        else if(CurrentSceneIndex == 10)
        {
            stepLoaded++;
        }

        // Need to check if test Map or training map

        if (System.Array.IndexOf(Common.testMaps, CurrentSceneIndex) >= 0)
        {
            stepLoaded += 7;
        }
        else if (CurrentSceneIndex != 10)
        {
            stepLoaded += (int)(TankTextureManager.LoadBGMProgressPercent(Common.GetMapNumber(CurrentSceneIndex)) * 7 / 100f); // Models
        }
        else
        {
            stepLoaded += 7;
        }

        GUI.BeginGroup(fullScreenLoadingBorderRect);

        for (int i = 0; i < stepLoaded; i++)
        {
            GUI.DrawTexture(fullScreenLoadingBarRects[i], fullScreenLoadingBarTex);
        }

        GUI.EndGroup();

        GUI.DrawTexture(fullScreenLoadingBorderRect, fullScreenLoadingBorderTex);
    }
    #endregion

    /// <summary>
    /// Runs every frame and does the per-frame work. It advances the server-synced clock, handles
    /// the back key, finishes scene loads, times out the ping, schedules push-status checks and
    /// counts down the right-side notice.
    /// </summary>
    void Update()
    {
        _currentParseTime = _currentParseTime.AddSeconds(Time.deltaTime);

        if (Application.platform == (RuntimePlatform.WP8Player) ||
            Application.platform == (RuntimePlatform.Android) ||
            Application.platform == (RuntimePlatform.WindowsEditor))
        {
            // The back key closes the topmost overlay first, in this order: notification, then
            // popup. Only when neither is open does it reach the ClickedPhoneBackButton handler.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (isShowingNotification)
                {
                    isShowingNotification = false;
                }
                else if (isDrawingPopup)
                {
                    isDrawingPopup = false;
                }
                else if (ClickedPhoneBackButton != null)
                {
                    ClickedPhoneBackButton();
                }
            }
        }

        if (!IsLoadingLevel)
        {
            if (CurrentSceneIndex == 2)
            {
                encryptor.Update(Time.deltaTime);
            }
        }

        if (isLoadingLevel)
        {
            if (loadAsyncOperation != null)
            {
                int currentMap = Common.GetMapNumber(CurrentSceneIndex);
                bool isIngameScene = System.Array.IndexOf(ingameSceneIndexes, CurrentSceneIndex) >= 0;
                bool isPreloadModel = System.Array.IndexOf(preloadModelMaps, currentMap) >= 0;
                bool isTestMap = System.Array.IndexOf(Common.testMaps, CurrentSceneIndex) >= 0;

                // With this forced to true, the completion test below passes as soon as
                // loadAsyncOperation.isDone is true, whatever the scene.
                isPreloadModel = true;

                if (loadAsyncOperation.isDone && ((!isIngameScene && CurrentSceneIndex != 10) || isPreloadModel ||
                                                  isTestMap ||
                                                  ((CurrentSceneIndex != 10 && TankTextureManager.mapModelObj[currentMap] != null && TankTextureManager.LoadBGMProgressPercent(currentMap) == 100f)) ||
                                                    CurrentSceneIndex == 10))
                {
                    // Undoes the pause applied in IELoadScene, so network messages buffered during
                    // the load are processed only after the new scene exists.
                    if (PhotonNetwork.connected)
                    {
                        PhotonNetwork.SetSendingEnabled(0, true);
                        PhotonNetwork.isMessageQueueRunning = true;
                    }
                    isLoadingLevel = false;
                    loadAsyncOperation = null;
                    // The fields are cleared before the callback, so a load started from inside
                    // OnSceneLoaded (scene 13) is not cancelled by these assignments.
                    OnSceneLoaded(CurrentSceneIndex);
                }
            }
        }

        if (isCheckingNetwork)
        {
            if (!googlePing.isDone)
            {
                timeSinceStartCheckInternet += Time.deltaTime;

                if (timeSinceStartCheckInternet >= timeOut)
                {
                    isConnectedToInternet = false;
                    isCheckingNetwork = false;
                }
            }
            else
            {
                isConnectedToInternet = true;
                isCheckingNetwork = false;
            }
        }



        timeCheckPushCountDown -= Time.deltaTime;
        // Push status is checked every timeCheckPush seconds (5 by default). It is skipped while a
        // check is in flight and during multiplayer.
        if (timeCheckPushCountDown < 0 && !isInProcessCheckTimeLastPush && !IsMultiplay)
        {
            timeCheckPushCountDown = timeCheckPush;
            isInProcessCheckTimeLastPush = true;

            PHPHandler.GetLastTimePush(SystemInfo.deviceUniqueIdentifier);
        }
        
        if(rightSideNoticeDuration > 0f)
        {
            rightSideNoticeDuration -= Time.deltaTime;
        }
    }


    /// <summary>
    /// Never ends. It requests the page, treats an empty error as online, and waits 30 seconds
    /// after each response. This is the only place in the class that sets isConnectedToInternet to
    /// true.
    /// </summary>
    IEnumerator PingGoogle()
    {
        while (true)
        {
            WWW googleWWW = new WWW("http://google.com");
            yield return googleWWW;

            if (string.IsNullOrEmpty(googleWWW.error))
            {
                isConnectedToInternet = true;
            }
            else
            {
                isConnectedToInternet = false;
            }
            yield return new WaitForSeconds(30f);
        }
    }

    public static bool IsIngameScene()
    {
        return System.Array.IndexOf(staticScript.ingameSceneIndexes, CurrentSceneIndex) >= 0;
    }

    public static bool IsMainMenuScene()
    {
        return (CurrentSceneIndex == 1);
    }

    public static bool IsInTutorialScene()
    {
        return CurrentSceneIndex == 10;
    }

    /// <summary>
    /// Packs upgrade flags into decimal digits, with index 0 as the most significant of
    /// maxNumberOfUpgrade digits. For example [true,false,true,false,false] gives 10000 + 100 =
    /// 10100.
    /// </summary>
    private int GetCombinedUnlocksWeaponValue(bool[] weaponValues)
    {
        int combinedValue = 0;

        for (int i = 0; i < weaponValues.Length; i++)
        {
            if (weaponValues[i])
            {
                combinedValue += (int)Mathf.Pow(10f, maxNumberOfUpgrade - 1 - i);
            }
        }

        return combinedValue;
    }

    /// <summary>
    /// Reverses the packing by reading the decimal string, so 10100 gives
    /// [true,false,true,false,false]. The array length equals the digit count, so digit positions
    /// line up with upgrade indexes only when the leading digit is 1. UnlockTank seeds 10000, and
    /// UsedTrialWeapon never clears index 0, so the leading digit stays 1.
    /// </summary>
    private bool[] GetUnlockWeaponValue(int combinedValue)
    {
        string combinedString = combinedValue.ToString();
        bool[] weaponValues = new bool[combinedString.Length];

        for (int i = 0; i < weaponValues.Length; i++)
        {
            weaponValues[i] = false;

            if (combinedString[i] == '1')
            {
                weaponValues[i] = true;
            }
        }

        return weaponValues;
    }

    /// <summary>
    /// Resets all profile state, grants tanks 1 to 5 with upgrade 0 unlocked, rebuilds stats, then
    /// saves and reloads under the new name. Loading right after saving fills in whatever
    /// LoadProfile derives from storage.
    /// </summary>
    public void CreateNewProfile(string profileName)
    {
        ClearProfile();
        UnlockTank(1);
        UnlockTank(2);
		UnlockTank(3);
		UnlockTank(4);
		UnlockTank(5);

        InitTankStats();

        ProfileID = profileName;
        PlayerData.SaveProfile(profileName);

        Debug.Log("Before load achievement Create Profile");
        PlayerData.LoadProfile(profileName);
        Debug.Log("After load achievement Create Profile");

		ShowRoomManager.ResetUpgradeIndexes();
        Debug.Log("After ResetUpgradeIndexes");
    }

    /// <summary>
    /// Fills rows 1 to 5 of the 6x5 grid with fresh stats for every upgrade 0 to 4. Row 0 is not
    /// touched.
    /// </summary>
    public static void InitTankStats()
    {

        for (int i = 1; i < UserTankStats.GetLength(0); i++)
        {
            for (int j = 0; j < UserTankStats.GetLength(1); j++)
            {
                UserTankStats[i, j] = new TankStat(i, j);
            }
        }
    }


    /// <summary>
    /// Zeroes counters, trial arrays, currencies, unlocked tanks, high scores and per-map wins and
    /// stars. Current and unlocked weapon arrays are not reset here; UnlockTank later overwrites
    /// entries for the tanks it grants.
    /// </summary>
    public static void ClearProfile()
    {
        NumberDodSuccessSequence = 0;
        NumberOfMapDodgeSuccess = new int[7];
        for (int i = 0; i < 7; i++)
        {
            NumberOfMapDodgeSuccess[i] = 0;
        }

        TrialWeaponForTanks = new int[Common.tankNames.Length];
        UsedTrialWeaponForTanks = new int[Common.tankNames.Length];
        UnlockedTanks.Clear();
        Gold = 0;
        ForCheckGold = 0;
        Screws = 0;
        HighscoreEachStages.Clear();
        WinNumberOfMaps = new int[8];
        StarNumberForMaps = new int[8];
        WasViewTutorial = false;
        DistanceCoverIndex = 0f;
    }

    /// <summary>
    /// Adds the tank without checking for duplicates. It seeds all three packed values with 10000,
    /// which means upgrade 0 is unlocked, upgrade 0 is on trial, and upgrade 0 is marked in the
    /// used-trial value.
    /// </summary>
    void UnlockTank(int tankNo)
    {
        Debug.Log("UnlockedTanks COUNT: " + UnlockedTanks.Count);
        
        UnlockedTanks.Add(tankNo);
        UnlockedWeaponForTanks[tankNo] = 10000;
        TrialWeaponForTanks[tankNo] = 10000;
        UsedTrialWeaponForTanks[tankNo] = 10000;
    }

    /// <summary>
    /// Sets one digit in the tank's packed unlock value. For example, unlocking upgrade 2 on 10000
    /// gives 10100. It then adds progress, saves and commits the activity to the server.
    /// weaponIndex must be below the current digit count.
    /// </summary>
    public static void UnlockWeapon(int tankNo, int weaponIndex)
    {
        bool[] weaponValue = staticScript.GetUnlockWeaponValue(UnlockedWeaponForTanks[tankNo]);

        weaponValue[weaponIndex] = true;

        int combinedWeaponValue = staticScript.GetCombinedUnlocksWeaponValue(weaponValue);

        UnlockedWeaponForTanks[tankNo] = combinedWeaponValue;

        TotalProgressManager.GainProgress(1000);

        PlayerData.SaveProfile(ProfileID);
        PHPHandler.CommitTransactionActivities();
    }

    /// <summary>
    /// Marks the upgrade both as on trial and as already trialled, then saves. The used-trial mark
    /// is never cleared in the shown code, so HaveTankUsedTrial stays false for it afterwards.
    /// </summary>
    public static void TrialWeapon(int tankNo, int weaponIndex)
    {
        bool[] weaponValue = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNo]);
        weaponValue[weaponIndex] = true;

        bool[] usedWeaponValue = staticScript.GetUnlockWeaponValue(UsedTrialWeaponForTanks[tankNo]);
        usedWeaponValue[weaponIndex] = true;

        int combinedWeaponValue = staticScript.GetCombinedUnlocksWeaponValue(weaponValue);
        int combinedUsedWeaponValue = staticScript.GetCombinedUnlocksWeaponValue(usedWeaponValue);

        TrialWeaponForTanks[tankNo] = combinedWeaponValue;
        UsedTrialWeaponForTanks[tankNo] = combinedUsedWeaponValue;

        PlayerData.SaveProfile(ProfileID);
    }

    /// <summary>
    /// Ends a trial by clearing its digit. Index 0 is left set, which keeps the leading digit at 1
    /// so the packed value still decodes with the right length.
    /// </summary>
    public static void UsedTrialWeapon(int tankNo, int weaponIndex)
    {
        bool[] weaponValue = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNo]);

        if (weaponIndex > 0)
        {
            weaponValue[weaponIndex] = false;
        }

        int combinedWeaponValue = staticScript.GetCombinedUnlocksWeaponValue(weaponValue);

        TrialWeaponForTanks[tankNo] = combinedWeaponValue;
        PlayerData.SaveProfile(ProfileID);
    }

    /// <summary>
    /// Upgrade numbers at or above 5 are reported as locked. Otherwise the matching digit of the
    /// unlock value is returned.
    /// </summary>
    public static bool IsTankUnlocked(int tankNumber, int upgradeNumber)
    {
        if (upgradeNumber >= staticScript.maxNumberOfUpgrade)
        {
            return false;
        }

        bool[] weaponValue = staticScript.GetUnlockWeaponValue(UnlockedWeaponForTanks[tankNumber]);

        return weaponValue[upgradeNumber];
    }

    /// <summary>
    /// Returns true while the upgrade's digit is 0 in the used-trial value, meaning TrialWeapon has
    /// not marked it yet. Upgrade 0 is seeded as marked.
    /// </summary>
    public static bool HaveTankUsedTrial(int tankNumber, int upgradeNumber)
    {
        if (upgradeNumber >= staticScript.maxNumberOfUpgrade)
        {
            return false;
        }

        bool[] weaponValue = staticScript.GetUnlockWeaponValue(UsedTrialWeaponForTanks[tankNumber]);

        return !weaponValue[upgradeNumber];
    }
    
    /// <summary>
    /// Returns false once PlayerData reports 5 or more multiplayer trial uses for this tank and
    /// upgrade.
    /// </summary>
    public static bool HaveTankUsedMultiTrial(int tankNumber, int upgradeNumber)
    {
        var usetimes = PlayerData.GetMultiplayTrialUsed(tankNumber, upgradeNumber);

        if (usetimes >= 5)
        {
            return false;
        }

        return true;
    }

    public static bool IsTankTrial(int tankNumber, int upgradeNumber)
    {
        if (upgradeNumber >= staticScript.maxNumberOfUpgrade)
        {
            return false;
        }

        bool[] weaponValue = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNumber]);

        return weaponValue[upgradeNumber];
    }

    /// <summary>
    /// True only when the upgrade number is below 5 and within the tank's maximum. With a maximum
    /// of 3, upgrade 2 passes and upgrade 3 fails because 3 &lt; 4.
    /// </summary>
    public static bool HaveTankType(int tankNumber, int upgradeNumber)
    {
        if (upgradeNumber >= staticScript.maxNumberOfUpgrade)
        {
            return false;
        }

        if (Common.MaxUpgradeNumber(tankNumber) < upgradeNumber + 1)
        {
            return false;
        }

        return true;
    }

    public static void LoadScene(int levelIndex)
    {
        Debug.Log("Load Scene " + Common.GetSceneName(levelIndex));
        _LoadScene(levelIndex);
    }

    /// <summary>
    /// Hides the currency panel, logs leaving the scene (except when the target is the pass-through
    /// scene 13), resets tutorial data when leaving scene 10, prepares sound and map data, then
    /// starts the async load.
    /// </summary>
    static void _LoadScene(int levelIndex)
    {
        if (GoldAndScrewPanelUI.IsShowing)
        {
            GoldAndScrewPanelUI.HidePanel();
        }

        if (levelIndex != 13)
        {
            Logs.LogSceneLeft(CurrentSceneIndex);
        }

        IsShopping = false;

        if (CurrentSceneIndex == 10)
        {
            InGameTutorialManager.staticScript.ResetDataTurorial();
        }

        staticScript.OnSceneLoading(levelIndex);


        staticScript.StartCoroutine(staticScript.IELoadScene(levelIndex));
    }

    /// <summary>
    /// Loads scene 2 with the shop flag set. Unlike _LoadScene, it neither hides the currency panel
    /// nor logs leaving the scene.
    /// </summary>
    public static void LoadShop()
    {
        IsShopping = true;

        if (CurrentSceneIndex == 10)
        {
            InGameTutorialManager.staticScript.ResetDataTurorial();
        }

        staticScript.OnSceneLoading(2);


        staticScript.StartCoroutine(staticScript.IELoadScene(2));
    }


    /// <summary>
    /// Does nothing when the target is already the current scene. On the Photon master, going to a
    /// non-race scene resets the tank-choice list to every player number. Going to a race scene
    /// instead lists clients 1..N-1 (the master is 0), skipping disconnected ones, as the clients
    /// to wait for during loading and model creation.
    /// </summary>
    IEnumerator IELoadScene(int levelIndex)
    {
        if (CurrentSceneIndex != levelIndex)
        {
            if (PhotonNetwork.connected)
            {
                if (PhotonNetwork.isMasterClient && System.Array.IndexOf(ingameSceneIndexes, levelIndex) < 0)
                {
                    choosingTankClients = new List<int>();
                    disconnectedClients = new List<int>();

                    for (int i = 0; i < NumberOfPlayers; i++)
                    {
                        choosingTankClients.Add(i);
                    }
                }
                else if (PhotonNetwork.isMasterClient && System.Array.IndexOf(ingameSceneIndexes, levelIndex) >= 0)
                {
                    loadingClients = new List<int>();

                    creatingGameObject = new List<int>();

                    for (int i = 1; i < NumberOfPlayers; i++)
                    {
                        if (!disconnectedClients.Contains(i))
                        {
                            loadingClients.Add(i);
                            creatingGameObject.Add(i);
                        }
                    }
                }

                // Pauses outgoing and incoming network traffic and tags it with the new level
                // index. Update turns traffic back on only once the load has finished.
                PhotonNetwork.SetSendingEnabled(0, false);
                PhotonNetwork.isMessageQueueRunning = false;
                PhotonNetwork.SetLevelPrefix((short)levelIndex);
            }

            CurrentSceneIndex = levelIndex;
            AsyncOperation tmp = Application.LoadLevelAsync(levelIndex);
            loadAsyncOperation = tmp;
            isLoadingLevel = true;

            // Race scenes and the tutorial scene get the full-screen progress bar. Other scenes
            // get the small loading window.
            if (System.Array.IndexOf(ingameSceneIndexes, levelIndex) >= 0 || levelIndex == 10)
            {
                isFullScreenLoading = true;
            }
            else
            {
                isFullScreenLoading = false;
            }

            yield return tmp;
        }
    }

    public static void ResetScene()
    {
        if (CurrentSceneIndex == 10)
        {
            InGameTutorialManager.staticScript.ResetDataTurorial();
        }

        staticScript.StartCoroutine(staticScript.IEResetScene(CurrentSceneIndex));
    }

    /// <summary>
    /// Reloads the given scene without IELoadScene's same-scene check. It clears map data and uses
    /// the full-screen loader, and it does not pause Photon traffic.
    /// </summary>
    IEnumerator IEResetScene(int levelIndex)
    {
        ClearOldMapData();

        CurrentSceneIndex = levelIndex;

        AsyncOperation tmp = Application.LoadLevelAsync(levelIndex);
        loadAsyncOperation = tmp;
        isLoadingLevel = true;

        isFullScreenLoading = true;

        yield return tmp;
    }

    /// <summary>
    /// Time is frozen only when there is no network connection, so multiplayer matches keep
    /// running.
    /// </summary>
    public static void PauseGame()
    {
        if (!NetworkControllerManager.HaveConnected())
        {
            Utility.ChangeTimeScale(0f);
        }
    }

    public static void UnPauseGame()
    {
        if (!NetworkControllerManager.HaveConnected())
        {
            Utility.ChangeTimeScale(1f);
        }
    }

    /// <summary>
    /// Stops the tracked theme loops and drops every cached map model. A race scene's completion
    /// check and the loading bar then wait for the models to be loaded again.
    /// </summary>
    void ClearOldMapData()
    {
        StopSoundBG();

        for (int i = 0; i < TankTextureManager.mapModelObj.Length; i++)
        {
            TankTextureManager.mapModelObj[i] = null;
        }
    }

    /// <summary>
    /// Runs before the async load. Leaving a race scene stops its looping sounds. Entering a race
    /// or the tutorial clears old map data and detaches the EffectManager child from this object's
    /// hierarchy. Going from a race to any other scene switches back to the menu theme.
    /// </summary>
    void OnSceneLoading(int levelIndex)
    {
        if (System.Array.IndexOf(ingameSceneIndexes, CurrentSceneIndex) >= 0)
        {
            SoundManager.StopAllLoopingClip();
        }
        SoundManager.ClearSoundFX();

        if (System.Array.IndexOf(ingameSceneIndexes, levelIndex) >= 0)
        {
            DestroyAdmobBanner();

            ClearOldMapData();

            EffectManager effectManager = transform.GetComponentInChildren<EffectManager>();

            if (effectManager != null)
            {
                effectManager.transform.parent = null;
            }
        }
        else if (levelIndex == 10)
        {
            DestroyAdmobBanner();

            ClearOldMapData();
            SoundManager.StopLoopingClip("Theme BG");

            EffectManager effectManager = transform.GetComponentInChildren<EffectManager>();

            if (effectManager != null)
            {
                effectManager.transform.parent = null;
            }
        }
        else if (System.Array.IndexOf(ingameSceneIndexes, CurrentSceneIndex) >= 0)
        {
            StopSoundBG();
            SoundManager.PlayBGM(SoundClipEnum.theme_menu, 0f, "Theme BG", true);
        }
    }

    /// <summary>
    /// Scene 13 is only a relay: when it finishes, the scene in upcomingScene is loaded. Every
    /// other scene runs the post-load coroutine.
    /// </summary>
    void OnSceneLoaded(int levelIndex)
    {
        if (levelIndex != 13)
        {
            StartCoroutine(IEOnSceneLoaded(levelIndex));
        }
        else
        {
            _LoadScene(upcomingScene);
        }
    }

    /// <summary>
    /// When connected, it waits in 0.1-second steps until the scene's NetworkControllerManager
    /// exists. For race scenes, CurrentMapID becomes the scene's position in ingameSceneIndexes, so
    /// scene 6 gives 2 and non-race scenes give -1. A connected client reports that it has loaded,
    /// and offline play starts the game model here. The master starts its game model only in
    /// OnGameModelCreated.
    /// </summary>
    IEnumerator IEOnSceneLoaded(int levelIndex)
    {
        while (NetworkControllerManager.staticScript == null && PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.1f);
        }


        CurrentMapID = System.Array.IndexOf(ingameSceneIndexes, levelIndex);

        if (CurrentMapID >= 0) //All the ingame scene is here
        {
            if (NetworkControllerManager.HaveConnected() && !PhotonNetwork.isMasterClient)
            {
                NetworkControllerManager.LoadedInGame();
            }

            if (!PhotonNetwork.connected)
            {
                GameModel.OnSceneLoaded();
            }

            Logs.LogStartMap(CurrentMapID, IsMultiplay);
        }
        else
        {
            Logs.LogSceneEntered(levelIndex);

            if (levelIndex == 10)
            {
                InGameTutorialManager.OnSceneLoaded();
            }
            else if (levelIndex == 3 || levelIndex == 1)
            {
                NetworkControllerManager.ResetDataNetwork();
            }
        }

        isTouchSceneLevel = false;

        if (levelIndex == 2)
        {
            Utility.ChangeTimeScale(1f);
        }

        if (levelIndex == 1)
        {
            EventManager.IsPlayingInEvent = false;

            // The main menu asks for new events only when at least 15 seconds have passed since
            // the last check.
            if (EventManager.TimeSinceLastCheckedEvent >= 15f) // Call to Parse to see if there are any new events
            {
                ParseHandler.GetCurrentEvents();
            }
        }
    }

    void UpdateCameraFarSight(int levelIndex)
    {
        if (IsIngameScene())
        {
            if (Application.platform == (RuntimePlatform.IPhonePlayer))
            {
            }
            else if (Application.platform == (RuntimePlatform.Android))
            {
                CameraControl.ChildCamera.camera.far = 300f;
            }
        }
        else
        {
            CameraControl.ChildCamera.camera.far = 300f;
        }
    }

    

    /// <summary>
    /// Reloads synchronously without setting isLoadingLevel, so Update's completion step and
    /// OnSceneLoaded do not run for this reload.
    /// </summary>
    public static void ReloadScene()
    {
        staticScript.ClearOldMapData();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Adds the tutorial component to this persistent object the first time it is needed, and
    /// reuses it afterwards.
    /// </summary>
    public static void StartInGameTutorial()
    {
        Debug.Log("StartInGameTutorial");
        if (InGameTutorialManager.staticScript == null)
        {
            staticScript.gameObject.AddComponent<InGameTutorialManager>();
        }

        InGameTutorialManager.StartInGameTutorial();
    }

    /// <summary>
    /// Sets up a five-race grand prix. The player takes slot 0. Each other slot draws a different
    /// tank from 1 to 5, excluding the player's tank, with a random upgrade between the tank's
    /// minimum (inclusive) and maximum (exclusive) for a difficulty capped at 3. Five different
    /// maps are drawn from 1 to 6. Opponents are named from their tank and upgrade; tank 3 with
    /// upgrade 1 gives Tank0301.
    /// </summary>
    public static void StartGrandPrix(int chosenTankType, int chosenUpgrade, int difficulty)
    {
        Logs.LogStartGrandPrix();

        PlayerData.SetCurrentDiffculty(difficulty);

        GameManager.Difficulty = difficulty;

        if (InGameTutorialManager.staticScript != null)
        {
            InGameTutorialManager.IsInGameTutorial = false;
        }

        // A new GrandPrixManager component is added on every call. The static lists it uses are
        // assigned fresh right after.
        staticScript.gameObject.AddComponent<GrandPrixManager>();
        GrandPrixManager.TankTypeList = new int[5];
        GrandPrixManager.TankTypeList[0] = chosenTankType;
        GrandPrixManager.UpgradeList = new int[5];
        GrandPrixManager.UpgradeList[0] = chosenUpgrade;
        GrandPrixManager.PlayerWinPerMap = new int[] { -1, -1, -1, -1, -1 };

        List<int> tankTypes = new List<int>();
        tankTypes.Add(1);
        tankTypes.Add(2);
        tankTypes.Add(3);
        tankTypes.Add(4);
        tankTypes.Add(5);
        // If the chosen tank is outside 1 to 5, nothing is removed and the four draws below take
        // four of the five tanks.
        tankTypes.Remove(chosenTankType);

        int enemyDifficulty = difficulty;

        if (enemyDifficulty > 3)
            enemyDifficulty = 3;

        for (int i = 1; i < GrandPrixManager.TankTypeList.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, tankTypes.Count);
            GrandPrixManager.TankTypeList[i] = tankTypes[index];
            GrandPrixManager.UpgradeList[i] = UnityEngine.Random.Range(Common.MinUpgradeNumber(GrandPrixManager.TankTypeList[i], enemyDifficulty), Common.MaxUpgradeNumber(GrandPrixManager.TankTypeList[i], enemyDifficulty));
            tankTypes.RemoveAt(index);
        }

        GrandPrixManager.MapList = new int[5];
        List<int> mapIndex = new List<int>();
        mapIndex.Add(1);
        mapIndex.Add(2);
        mapIndex.Add(3);
        mapIndex.Add(4);
        mapIndex.Add(5);
        mapIndex.Add(6);

        for (int i = 0; i < GrandPrixManager.MapList.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, mapIndex.Count);
            GrandPrixManager.MapList[i] = mapIndex[index];
            mapIndex.RemoveAt(index);
        }

        GrandPrixManager.RacersName = new string[5];
        GrandPrixManager.RacersName[0] = ProfileID;

        for (int i = 1; i < 5; i++)
        {
            GrandPrixManager.RacersName[i] = string.Format("Tank{0:00}{1:00}", GrandPrixManager.TankTypeList[i], GrandPrixManager.UpgradeList[i]);
        }

        GrandPrixManager.ResetOldData();
        GrandPrixManager.IsGrandPrix = true;
        GrandPrixManager.IsGrandPrixPlatium = false;
        GrandPrixManager.LoadNextMap();
    }

    /// <summary>
    /// Same setup as the grand prix, with two differences. Opponent upgrades use the saved platinum
    /// star count as difficulty, without the cap of 3. Only maps 1 to 5 are available, so the five
    /// draws are a shuffle of all five maps.
    /// </summary>
    public static void StartGrandPlatium(int chosenTankType, int chosenUpgrade)
    {

        if (InGameTutorialManager.staticScript != null)
        {
            InGameTutorialManager.IsInGameTutorial = false;
        }

        staticScript.gameObject.AddComponent<GrandPrixManager>();
        GrandPrixManager.TankTypeList = new int[5];
        GrandPrixManager.TankTypeList[0] = chosenTankType;
        GrandPrixManager.UpgradeList = new int[5];
        GrandPrixManager.UpgradeList[0] = chosenUpgrade;

        List<int> tankTypes = new List<int>();
        tankTypes.Add(1);
        tankTypes.Add(2);
        tankTypes.Add(3);
        tankTypes.Add(4);
        tankTypes.Add(5);
        tankTypes.Remove(chosenTankType);

        GrandPrixManager.StarGrandPlatium = PlayerData.GetStarGrandPlatium();
        int difficulty = GrandPrixManager.StarGrandPlatium;
        

        for (int i = 1; i < GrandPrixManager.TankTypeList.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, tankTypes.Count);
            GrandPrixManager.TankTypeList[i] = tankTypes[index];
            GrandPrixManager.UpgradeList[i] =  UnityEngine.Random.Range(Common.MinUpgradeNumber(GrandPrixManager.TankTypeList[i], difficulty), Common.MaxUpgradeNumber(GrandPrixManager.TankTypeList[i],difficulty));
            tankTypes.RemoveAt(index);
        }

        GrandPrixManager.MapList = new int[5];
        List<int> mapIndex = new List<int>();
        mapIndex.Add(1);
        mapIndex.Add(2);
        mapIndex.Add(3);
        mapIndex.Add(4);
        mapIndex.Add(5);

        
		for (int i = 0; i < GrandPrixManager.MapList.Length; i++)
		{
			int index = UnityEngine.Random.Range(0, mapIndex.Count);
			GrandPrixManager.MapList[i] = mapIndex[index];
			mapIndex.RemoveAt(index);
		}

        GrandPrixManager.RacersName = new string[5];
        GrandPrixManager.RacersName[0] = ProfileID;

        for (int i = 1; i < 5; i++)
        {
            GrandPrixManager.RacersName[i] = string.Format("Tank{0:00}{1:00}", GrandPrixManager.TankTypeList[i], GrandPrixManager.UpgradeList[i]);
        }

        GrandPrixManager.ResetOldData();
        GrandPrixManager.IsGrandPrix = true;
        GrandPrixManager.IsGrandPrixPlatium = true;
        GrandPrixManager.LoadNextMap();
    }

    /// <summary>
    /// Stops the menu theme, stores the difficulty, turns off the tutorial and grand-prix flags if
    /// those components exist, then loads the chosen scene through the normal path.
    /// </summary>
    public static void StartNormalMode(int levelIndex, int difficulty)
    {
        SoundManager.StopLoopingClip("Theme BG");

        PlayerData.SetCurrentDiffculty(difficulty);
        if (InGameTutorialManager.staticScript != null)
        {
            InGameTutorialManager.IsInGameTutorial = false;
        }

        if (GrandPrixManager.staticScript != null)
        {
            GrandPrixManager.IsGrandPrix = false;
        }

		GameManager.Difficulty = difficulty;

        LoadScene(levelIndex);
    }


    /// <summary>
    /// Master-side record of one client's locked tank. Once every client in choosingTankClients has
    /// been removed, choosing is complete. Removing a client twice has no further effect.
    /// </summary>
    public static void OnServerLockChooseTank(int networkClientNumber, int _selectedTankNumber, int _selectedTankUpgradeNumber)
    {
        staticScript.choosingTankClients.Remove(networkClientNumber);

        NetworkControllerManager.TankTypeList[networkClientNumber] = _selectedTankNumber;
        NetworkControllerManager.UpgradeList[networkClientNumber] = _selectedTankUpgradeNumber;
        NetworkControllerManager.LookChooseTankServer(_selectedTankNumber, _selectedTankUpgradeNumber, networkClientNumber);

        if (staticScript.choosingTankClients.Count == 0)
        {
            NetworkControllerManager.OnCompleteChooseTank();
        }
    }

    public static void OnClientLockChooseTank(int networkClientNumber, int _selectedTankNumber, int _selectedTankUpgradeNumber)
    {
        Debug.Log("OnClientLockChooseTank");
    }

    /// <summary>
    /// When the last waiting client has reported, the connected flag is set and
    /// IsAllClientsConnected becomes true.
    /// </summary>
    public static void OnClientLoadedLevel(int networkClientNumber)
    {
        staticScript.loadingClients.Remove(networkClientNumber);

        if (staticScript.loadingClients.Count == 0)
        {
            staticScript._isAllClientsConnected = true;
        }
    }

    /// <summary>
    /// When the last model is created, the master starts its own game model and the race countdown.
    /// Clients never take that branch.
    /// </summary>
    public static void OnGameModelCreated(int networkClientNumber)
    {
        staticScript.creatingGameObject.Remove(networkClientNumber);

        if (staticScript.creatingGameObject.Count == 0)
        {
            staticScript._isAllGameModelCreated = true;

            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("StartCounting");
                GameModel.OnSceneLoaded();
                NetworkControllerManager.StartCounting();
            }
        }
    }

    /// <summary>
    /// Draws overlays in a fixed order: loading window, notification, right-side notice, simple
    /// popup, push popups. Later ones are drawn over earlier ones. The loading window and the
    /// notification both use window id 0.
    /// </summary>
    void OnGUI()
    {
        int currentQualityLevel = QualitySettings.GetQualityLevel();
        int tryToIncreaseQuality = currentQualityLevel + 1;

        if (tryToIncreaseQuality == QualitySettings.names.Length)
        {
            tryToIncreaseQuality = 0;
        }

        if (isLoadingLevel)
        {
            if (!isFullScreenLoading)
            {
                if (isTouchSceneLevel)
                {
                    loadingStatus2Rect
                        = GUI.ModalWindow(0, loadingStatus2Rect, DrawLoadingStatus, string.Empty, skin.GetStyle("LoadingWindow"));
                }
                else
                {
                    loadingStatusRect
                        =  GUI.ModalWindow(0, loadingStatusRect, DrawLoadingStatus, string.Empty, skin.GetStyle("LoadingWindow"));
                }
            }
            else
            {
                fullScreenLoadingRect
                  = GUI.ModalWindow(0, fullScreenLoadingRect, DrawFSLoadingStatus, string.Empty, skin.GetStyle("NoBG"));
            }
        }

        if (isShowingNotification)
        {
                unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawNotification, string.Empty, skin.window);
        }

        if(rightSideNoticeDuration > 0f)
        {
            DrawRighSideNotification();
        }

        if (isDrawingPopup)
        {
            DrawPopupWindow(popupContent, "OK", 1);
        }

        if (IsShowPopupCallJoinMultil)
        {
            DrawPopupNotify(PopupNotifyType.CallJoinMultil, "You've got a challenge from fellow players \n Are you brave enough to face them?");
        }

        if (IsShowPopupUpdateVersion)
        {
            DrawPopupNotify(PopupNotifyType.UpdateVersion, popupUpdateVersionContent);
        }

        if (IsShowRanking)
        {
            DrawPopupNotify(PopupNotifyType.Ranking, "If you are enjoying racing tank 2, please support us by giving us an honest rating");
        }
    }

    /// <summary>
    /// Maps the product id to its effect. The first SKU adds 1000 screws, the second adds 5000
    /// screws and turns ads off, and the third only turns ads off. Each recognised purchase is
    /// reported to the server, and an unknown id is only logged. When isFakePurchase is set,
    /// nothing is credited, but the profile is still saved.
    /// </summary>
    public static void OnPurchaseSuccessful(GooglePurchase transaction)
    {
        if (!isFakePurchase)
        {
            if (transaction.productId == Common.skuIdentifiers[0])
            {
                Screws += 1000;
                PurchaseDone = true;
                LastPurchaseAmount = 1000;
                TransactionLog.AddScrewAction(TransactionAction.InAppPurchaseAndroid, 1000);
                PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), 0);
            }
            else if (transaction.productId == Common.skuIdentifiers[1])
            {
                Screws += 5000;
                PurchaseDone = true;
                LastPurchaseAmount = 5000;
                TransactionLog.AddScrewAction(TransactionAction.InAppPurchaseAndroid, 5000);
                IsAdEnabled = false;
                PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), 0);
            }
            else if (transaction.productId == Common.skuIdentifiers[2])
            {
                PurchaseDone = true;
                LastPurchaseAmount = 0;
                IsAdEnabled = false;
                PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), 0);
            }
            else
            {
                Debug.LogError("Transaction error: " + transaction.purchaseState);
            }
        }

        PlayerData.SaveProfile(ProfileID);
    }

    /// <summary>
    /// Marks the store flow as finished so polling callers stop waiting, and keeps the error text
    /// for display.
    /// </summary>
    public static void OnPurchaseFailed(string error)
    {
        Debug.Log("OnPurchaseFailed: " + error);
        PurchaseDone = true;
        PurchaseFailErrorString = error;
    }

    public static void OnPurchaseCancelled(string error)
    {
        Debug.Log("OnPurchaseCancelled: " + error);
        PurchaseDone = true;
        PurchaseCancelErrorString = error;
    }

    /// <summary>
    /// Marks the product list as received, then runs the restore check, which waits until a profile
    /// is loaded.
    /// </summary>
    public static void OnProductListReceived()
    {
        Debug.Log("got product list");
        staticScript._isRequestingProduct = false;
        staticScript.StartCoroutine(staticScript.IECheckToRestorePurchase());
    }

    public static void CheckToRestorePurchase()
    {
        staticScript.StartCoroutine(staticScript.IECheckToRestorePurchase());
    }

    /// <summary>
    /// Polls once per second until a profile id exists, then records that the restore check has
    /// run, so it is done once per install.
    /// </summary>
    IEnumerator IECheckToRestorePurchase()
    {
        while (string.IsNullOrEmpty(ProfileID))
        {
            yield return new WaitForSeconds(1f);
        }

        if (EncryptedPlayerPrefs.GetInt("CheckedRestore") == 0)
        {
            EncryptedPlayerPrefs.SetInt("CheckedRestore", 1);
        }
    }

    public static void OnProductListRequestFailed(string error)
    {
        Debug.Log("OnProductListRequestFailed: " + error);
        OnProductListRequestFailed();
    }

    /// <summary>
    /// Retries the inventory query while the retry budget stays above zero. The budget is never
    /// refilled here.
    /// </summary>
    public static void OnProductListRequestFailed()
    {
        staticScript.tryRequestTimes--;

        if (staticScript.tryRequestTimes > 0)
        {
            Debug.Log("Querrying inventory google");
            GoogleIAB.queryInventory(Common.skuIdentifiers);
        }
    }

    public static bool IsMultiplay
    {
        get
        {
            return staticScript._isMultiplay;
        }
        set
        {
            staticScript._isMultiplay = value;
        }
    }

    public static bool IsDeathMap
    {
        get
        {
            return staticScript._isDeathMap;
        }
        set
        {
            staticScript._isDeathMap = value;
        }
    }

    public static int SelectedDeathmatchTankNumber
    {
        get
        {
            return staticScript._selectedDeathmatchTankNumber;
        }

        set
        {
            staticScript._selectedDeathmatchTankNumber = value;
        }
    }

    public static int SelectedDeathmatchTankUpgrade
    {
        get
        {
            return staticScript._selectedDeathmatchTankUpgrade;
        }

        set
        {
            staticScript._selectedDeathmatchTankUpgrade = value;
        }
    }

    public static bool IsVietNamIP()
    {
        return IPChecker.IsIPOfCountry(staticScript.vnIPText, Network.player.externalIP);
    }

    /// <summary>
    /// Outside the editor, the cached flag can only be turned off here: it is ANDed with current
    /// Wi-Fi or carrier reachability. Turning it back on is left to PingGoogle. In the editor the
    /// cached flag is returned unchanged.
    /// </summary>
    public static bool CheckInternetConnection()
    {
        if (Application.platform != (RuntimePlatform.WindowsEditor))
        {
            bool canReachViaWiFi = (iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaLocalAreaNetwork);
            bool canReachViaCarrierDataNetwork = (iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork);
            staticScript.isConnectedToInternet &= canReachViaWiFi || canReachViaCarrierDataNetwork;
        }

        return staticScript.isConnectedToInternet;
    }

    public static void OnCachedInterstitialEvent()
    {
        staticScript.isChartboostInterstitialCached = true;
    }

    /// <summary>
    /// Returns false when ads are disabled. Otherwise only every third call (tryPerAds is 3) shows
    /// an interstitial. Calls 1 and 2 return false, call 3 subtracts 3, shows the ad and returns
    /// true, and the count starts again.
    /// </summary>
    public static bool TryToDisplayAd(int adPos)
    {
        Debug.Log("GameManager.IsAdEnabled: " + IsAdEnabled);
        if (!IsAdEnabled || isDemoJapan) return false;

        staticScript.noAdDisplayCount += 1f;

        if (staticScript.noAdDisplayCount >= staticScript.tryPerAds)
        {
            staticScript.noAdDisplayCount -= staticScript.tryPerAds;
        }
        else
        {
            return false;
        }

        staticScript.currentChartboostPos = adPos;

        Debug.Log("Trying to display ads");
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);

        return true;
    }

    public static void UpdateRewardAdsAvailability()
    {
		FlurryAndroid.checkIfAdIsAvailable("Tank_Android", FlurryAdPlacement.FullScreen, 1);
    }

    public void FullScreenAdError(string error)
    {
        Debug.Log("FullScreenAdError " + error);
        IsRewardAdsAvailable = false;
    }

    public void FullScreenAdLoaded()
    {
        Debug.Log("FullScreenAdLoaded");
        IsRewardAdsAvailable = true;
    }

    public void ViewOpened(string message)
    {
        Debug.Log("ViewOpened: " + message);
    }

    /// <summary>
    /// When the offer view closes, the server is asked for any earned reward, and then external
    /// listeners are notified.
    /// </summary>
    public void ViewClosed(string message)
    {
        Debug.Log("ViewClosed: " + message);

        CheckForReward(RewardService.Tapjoy);

        if (tapjoyViewClosed != null)
        {
            tapjoyViewClosed(message);
        }
    }

    public static void RegisterCatalogClickEvent()
    {
        int currentCatalogClicks = PlayerPrefs.GetInt("catalogClicks");
        currentCatalogClicks++;

        Debug.Log("register " + currentCatalogClicks);

        PlayerPrefs.SetInt("catalogClicks", currentCatalogClicks);
    }

    public static void CheckForAnyReward()
    {
        CheckForReward(RewardService.Tapjoy);
    }

    public static void CheckForReward(RewardService rewardService)
    {
        Debug.Log("Trying to get reward");
        staticScript._isCheckingReward = true;
        PHPHandler.GetReward(rewardService);
    }

    /// <summary>
    /// Undoes one catalog click, credits Gold and the check value by the same quantity, logs the
    /// reward under its service, saves, and then confirms receipt with the server using the fguid.
    /// </summary>
    public static void OnRewardReceived(int quantity, string fguid, RewardService rewardService)
    {
        int currentCatalogClicks = PlayerPrefs.GetInt("catalogClicks");
        currentCatalogClicks--;

        PlayerPrefs.SetInt("catalogClicks", currentCatalogClicks);


        Gold += quantity;
        ForCheckGold += quantity;

        switch (rewardService)
        {
            case RewardService.AdColony:
                TransactionLog.AddAction(TransactionAction.RewardAC, quantity);

                break;
            case RewardService.Flurry:
                TransactionLog.AddAction(TransactionAction.RewardFlurry, quantity);

                break;
            case RewardService.Tapjoy:
                TransactionLog.AddAction(TransactionAction.RewardTapjoy, quantity);

                break;
        }

        PlayerData.SaveProfile(ProfileID);

        PHPHandler.ConfirmReward(fguid, quantity, rewardService);
    }

    void OnAdColonyVideoFinished()
    {
        UnPauseGame();
    }

    /// <summary>
    /// On success, credits the reported amount to Gold, logs it and saves. On failure it only logs
    /// a warning.
    /// </summary>
    void OnAdColonyOnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
            Gold += amount;
            ForCheckGold += 1000;
            TransactionLog.AddAction(TransactionAction.RewardAC, amount);

            PlayerData.SaveProfile(ProfileID);
        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
        }
    }

    void OnAdmobWPFailedToLoad(string errorString)
    {
        Debug.LogError("Fail to load admod " + errorString);
        StartCoroutine(IEOnAdmobWPFailedToLoad());
    }

    /// <summary>
    /// Waits 15 seconds after a failed load before asking for another interstitial, so failures do
    /// not trigger back-to-back requests.
    /// </summary>
    IEnumerator IEOnAdmobWPFailedToLoad()
    {
        yield return new WaitForSeconds(15f);
        Prime31.WinPhoneAdMob.WinPhoneAdMob.loadInterstitial("YOUR_ADMOB_INTERSTITIAL_ID", false);
    }

    void OnApplicationQuit()
    {
        FlurryAndroid.onEndSession();
    }

    /// <summary>
    /// Regaining focus restarts the analytics sessions, clears the video-playing flag, and checks
    /// for rewards if the device is still considered online. Losing focus ends the sessions and
    /// sends pending analytics hits first.
    /// </summary>
    private void OnApplicationFocus( bool isFocusing )
    {
        if( isFocusing )
        {
            googleAnalytics.StartSession();
            FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, true);

            if (IsAdColonyPlaying)
            {
                IsAdColonyPlaying = false;
            }

            if (CheckInternetConnection())
            {
                CheckForAnyReward();
            }
        }
        else
        {
            FlurryAndroid.onEndSession();
			googleAnalytics.DispatchHits();
			googleAnalytics.StopSession();
        }
    }

    /// <summary>
    /// Stops each tracked theme loop by its object's name, skipping destroyed entries, then forgets
    /// the whole list.
    /// </summary>
    public static void StopSoundBG()
    {
        for (int i = 0; i < mapThemeSoundObjs.Count; i++)
        {
            if (mapThemeSoundObjs[i] != null)
            {
                SoundManager.StopLoopingClip(mapThemeSoundObjs[i].name);
            }
        }

        mapThemeSoundObjs.Clear();
    }

    public static void StopSoundLoop()
    {
        Debug.LogWarning("stop sound die");
        SoundManager.StopLoopingClip("finish_map");
        SoundManager.StopLoopingClip("finish_die");
        SoundManager.StopLoopingClip(SoundClipEnum.warning.ToString());
    }

    public static void ShowNotification(string _notification)
    {
        ShowNotification(_notification, null);
    }

    public static void ShowNotification(string _notification, NotificationClose _notificationCloseCallback)
    {
        ShowNotification(_notification, _notificationCloseCallback, false);
    }

    /// <summary>
    /// All overloads end here. A new call replaces any notification already showing, along with its
    /// callback and Cancel option.
    /// </summary>
    public static void ShowNotification(string _notification, NotificationClose _notificationCloseCallback, bool hasCancel)
    {
        staticScript.notificationString = _notification;
        staticScript.isShowingNotification = true;
        staticScript.notificationCloseCallback = _notificationCloseCallback;
        staticScript.notificationHasCancel = hasCancel;
    }
    
    /// <summary>
    /// Shows a timed notice. Update counts duration down and OnGUI draws the notice while it is
    /// above zero. noticeLevel picks the texture from rightPopupTexes.
    /// </summary>
    public static void ShowRightSideNotification(string _notification, float duration, int noticeLevel)
    {
        staticScript.notificationLevel = noticeLevel;
        staticScript.rightNotificationString = _notification;
        staticScript.rightSideNoticeDuration = duration;
    }

    public static void ResetDataMultiplay()
    {
        staticScript._isAllClientsConnected = false;
        staticScript._isAllGameModelCreated = false;
    }

    /// <summary>
    /// Multiplayer keeps the current player count. Single-player forces it to 1. Both reset the
    /// network number to 0.
    /// </summary>
    public static void SettingDataGame(bool _isMultiplay)
    {
        if (_isMultiplay)
        {
            IsMultiplay = true;
            NetworkNumber = 0;
        }
        else
        {
            IsMultiplay = false;
            NetworkNumber = 0;
            NumberOfPlayers = 1;
        }
    }

    public static void CreateAdmobBanner(AdMobAndroidAd _admobTypeAd, AdMobAdPlacement _admobPlaceAd)
    {
        Debug.Log("CreateAdmobBanner");
    }

    public static void DestroyAdmobBanner()
    {
        Debug.Log("DestroyAdmobBanner");
    }
    void OnParseTimeUpdated(DateTime newTime)
    {
        _currentParseTime = newTime;
    }

    /// <summary>
    /// Updates the token count of the first entry matching tank and upgrade, or appends a new
    /// triple when none matches. It saves the profile in both cases.
    /// </summary>
    public static void SetTokenForTank(int _tankNumber, int _tankUpgrade, int _tokenCount)
    {
        bool containTank = false;
        for (int i = 0; i < TankTokens.Count; i++)
        {
            // item: 0 tankNumber, 1 tankUpgrade, 2 tokenCount
            int tankNo = TankTokens[i][0];
            int upgradeNo = TankTokens[i][1];
            if (tankNo == _tankNumber && upgradeNo == _tankUpgrade)
            {
                TankTokens[i][2] = _tokenCount;
                containTank = true;
                break;
            }
        }
        if (!containTank)
        {
            TankTokens.Add(new int[] { _tankNumber, _tankUpgrade, _tokenCount });
        }
        PlayerData.SaveProfile(ProfileID);
    }

    /// <summary>
    /// Returns the token count of the first matching triple, or 0 when the tank/upgrade pair has
    /// none.
    /// </summary>
    public static int GetTokenForTank(int _tankNumber, int _tankUpgrade)
    {
        for (int i = 0; i < TankTokens.Count; i++)
        {
            int tankNo = TankTokens[i][0];
            int upgradeNo = TankTokens[i][1];
            int tokenNo = TankTokens[i][2];

            if (tankNo == _tankNumber && upgradeNo == _tankUpgrade)
            {
                return tokenNo;
            }

        }
        return 0;
    }

    /// <summary>
    /// Linear search by mission id. Returns null when nothing matches, which includes the time
    /// before Start has built the list.
    /// </summary>
    public static DailyMission GetMissionByID(int missionID)
    {
        for (int i = 0; i < staticScript.dailyMissionDB.Count; i++)
        {
            if (staticScript.dailyMissionDB[i].missionID == missionID)
                return staticScript.dailyMissionDB[i];
        }

        return null;
    }

}
