/*
 * Downloads game assets as asset bundles (tank textures by upgrade tier, GUI textures, map models
 * and background music) and exposes them and the loading progress through static members. Awake
 * stores the single instance in staticScript, and every static accessor reads through it. Start
 * sizes the per-tank arrays, then runs a timed progress coroutine alongside IEStart. IEStart picks
 * a host, then works through texture batches, map models, music and the remaining tiers in a fixed
 * order, and records completion in PlayerData. Failed downloads flip the host through SwichHost so
 * that the next retry uses the other root. Update runs the timers that OnGUI uses to show a modal
 * reload prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;
public class TankTextureManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake. The static properties and methods below all dereference it, so calling them
	/// before any instance has woken throws a NullReferenceException.
	/// </summary>
	public static TankTextureManager staticScript;

	[HideInInspector]
	private bool[][] isLoadingTextures = new bool[][]{new bool[0],new bool[0],new bool[0],new bool[0],new bool[0],new bool[0]};
	[HideInInspector]
	private bool[][] isTexturesLoaded = new bool[][]{new bool[0],new bool[0],new bool[0],new bool[0],new bool[0],new bool[0]};

	/// <summary>
	/// IELoadBatchTextures fills this from bundle objects. Objects whose names contain "destroy" go
	/// into dirtyTankTexture at the same slot instead.
	/// </summary>
	public static Texture[][] tankTexture = new Texture[][]{new Texture[0],new Texture[0],new Texture[0],new Texture[0],new Texture[0],new Texture[0]};
	public static Texture[][] dirtyTankTexture = new Texture[][]{new Texture[0],new Texture[0],new Texture[0],new Texture[0],new Texture[0],new Texture[0]};
	/// <summary>
	/// Holds up to eight GUI textures, written by IELoadBGTextures in the order returned by
	/// LoadAll.
	/// </summary>
	private static Texture[] guiTexture = new Texture[8];
	public static bool isTexturesGUILoaded = false;
	public static bool isMapModelLoaded = false;
	/// <summary>
	/// Indexed by map number. IELoadMapModels grows it with Array.Resize when needed, and IEStart
	/// replaces it with a seven-slot array covering indices 0 to 6.
	/// </summary>
	public static GameObject[] mapModelObj = new GameObject[13];		
	/// <summary>
	/// Shared clip list. TryToAddClip skips any clip whose name is already present.
	/// </summary>
	public static List<AudioClip> bgmClips = new List<AudioClip>();

	/// <summary>
	/// Per-slot download priority read by GetNextTextureToload, where -1 marks a loaded slot. Rows
	/// 1 to 5 start at zero once Start sizes them. Row 0 keeps its -1 entries, which BumpPriority
	/// reads when no slot is left to load.
	/// </summary>
	int[][] loadingPriority = new int[][]{new int[]{-1,-1,-1,-1,-1},new int[0],new int[0],new int[0],new int[0],new int[0]};
	/// <summary>
	/// Indexed by map number. These flags are true while a music download for that map is in
	/// flight, and IsDownloadingResources reports them.
	/// </summary>
	bool[] isBGMLoadings = new bool[13];
	public bool[] isBGMLoadeds = new bool[13];

	public int version = 9;
    public static bool IsThisVersionDownload
    {
        get
        {
            return staticScript.isThisVersionDownload;
        }
    }
    bool isThisVersionDownload = false;
    private bool isFirstbatchLoaded;
    public static bool IsFirstbatchLoaded
    {
        get
        {
            return staticScript.isFirstbatchLoaded;
        }
    }
    private bool isSecondbatchLoaded;
    public static bool IsSecondbatchLoaded
    {
        get
        {
            return staticScript.isSecondbatchLoaded;
        }
    }
    private bool isThirdBatchLoaded;
    private bool isFourthBatchLoaded;
    private bool isFifthBatchLoaded;
    bool isAllTexLoaded = false;
    public static bool IsAllTexLoaded
    {
        get
        {
            return staticScript.isAllTexLoaded;
        }
    }
    private float _totalDownloadedPercent = 0;
    /// <summary>
    /// Reports 100 once loading has finished. During a real download, after the timed packages and
    /// before the last real package, it returns the live request's progress. That progress runs
    /// from 0 to 1, so the int cast yields 0 until the request completes. In every other case it
    /// returns the stored percentage.
    /// </summary>
    public static float TotalDownloadedPercent
    {
        get
        {
            if (staticScript.isFinishLoading)
                return 100;
            if (staticScript.singleDownloadingWWW != null && staticScript.numberOfPackageFakeDone >= staticScript.numberOfPackageFake && staticScript.numberOfPacketDone != staticScript.totalOfPackage - 1)
                return (int)staticScript.singleDownloadingWWW.progress;
            else
                return staticScript._totalDownloadedPercent;
        }
    }
    bool hasDownloadedSomeData = false;
    public static bool HasDownloadedSomeData
    {
        get
        {
            return staticScript.hasDownloadedSomeData;
        }
    }
    private int numberOfPacketDone;
    /// <summary>
    /// The timed coroutine counts numberOfPackageFake + 1 = 5 rounds. IEStart then sets
    /// numberOfPacketDone to 5, 6, 7 and 8 as stages finish, reaching totalOfPackage.
    /// </summary>
    int numberOfPackageFake = 4;
    int totalOfPackage = 8;
    /// <summary>
    /// While the timed counter is at most 4, the getter returns that counter. After it reaches 5,
    /// the getter returns the real counter, or 4 if the real counter is still 0. For example, timed
    /// = 5 and real = 0 gives 4, while real = 6 gives 6.
    /// </summary>
    public static int NumberOfPacketDone
    {
        get
        {
            if (staticScript.isFinishLoading)
                return staticScript.totalOfPackage;
            if (staticScript.numberOfPackageFakeDone <= staticScript.numberOfPackageFake)
                return staticScript.numberOfPackageFakeDone;
            else if (staticScript.numberOfPacketDone == 0)
                return staticScript.numberOfPackageFake;
            else
                return staticScript.numberOfPacketDone;
        }
        set
        {
            staticScript.numberOfPacketDone = value;
        }
    }
    private float checkConnectionTimeout = 0;
    private WWW _singleDownloadingWWW;
    /// <summary>
    /// Assigning any non-null request arms a 15-second connection check. Update counts it down and
    /// shortens the restart countdown if the connection is gone at that point.
    /// </summary>
    private WWW singleDownloadingWWW
    {
        get
        {
            return _singleDownloadingWWW;
        }
        set
        {
            if (value != null)
                checkConnectionTimeout = 15;
            _singleDownloadingWWW = value;
        }
    }
	private bool isLoadingGUITextures = false;
	/// <summary>
	/// Seconds left before OnGUI shows the failure window. Update decreases it only while something
	/// is loading or the first two batches are incomplete.
	/// </summary>
	private float loadGUITextureTimeout = 180f;
	private bool isLoadingMapModels = false;
    private bool _isLoadingSingleMapModel = false;
    public static bool IsLoadingSingleMapModel
    {
        get
        {
            return staticScript._isLoadingSingleMapModel;
        }
    }
    private bool isAllBGMLoaded;
    private Rect loadingStatusRect;
    private Rect unlockWindow;
    private string urlRoot = string.Empty;
    private string tankTexURL = string.Empty;
    Texture _popupTexture = null;
    public static Texture PopupTexture
    {
        get
        {
            return staticScript._popupTexture;
        }
        set
        {
            staticScript._popupTexture = value;
        }
    }
    public bool isFinishLoading = false;
    private int numberOfPackageFakeDone = 0;
    bool isWaitingForReload = false;
    /// <summary>
    /// Reset to 30 at the start of each music download. LoadBGMProgressPercent turns the time
    /// elapsed into a percentage.
    /// </summary>
    float tempBGMLoadTimeout = 30;
    /// <summary>
    /// Counts down only while scene index 0 is active. Once it reaches zero with map models still
    /// missing, Update raises the reload prompt and rearms the countdown to 300.
    /// </summary>
    float restartSceneCountdown = 180 * 2;
    bool showChangedHost = false;
    void Awake()
    {
        staticScript = this;
    }
	// Use this for initialization
	void Start ()
    {
        InitRect();
        // The full-bundle mark sets isThisVersionDownload. Otherwise the logging call depends on
        // whether the essential bundle was already recorded.
        if (PlayerData.IsCompleteDownloadBundle(version))
        {
            isThisVersionDownload = true;
        }
        else if (PlayerData.IsCompleteDownloadBundleEssensial(version))
        {
            Logs.LogDownloadStart();
        }
        else
        {
            Logs.LogDownloadStart(isEssensial: true);
        }
        
		// Starts at 1 because the tables are indexed by tank number and row 0 is never sized.
		for(int i = 1;i <= 5;i++ )
		{
			tankTexture[i] = new Texture[Common.MaxUpgradeNumber(i)];
			dirtyTankTexture[i] = new Texture[Common.MaxUpgradeNumber(i)];
			isLoadingTextures[i] = new bool[Common.MaxUpgradeNumber(i)];
			isTexturesLoaded[i] = new bool[Common.MaxUpgradeNumber(i)];
			loadingPriority[i] = new int[Common.MaxUpgradeNumber(i)];
		}
		isTexturesGUILoaded = false;
		loadGUITextureTimeout = 180f;		

		bgmClips.Clear();
		isBGMLoadings = new bool[13];
		isBGMLoadeds = new bool[13];			
		// Presets this map's flag before any download, so the all-loaded check in
		// IELoadAllBackgroundMusic never waits on it.
		isBGMLoadeds[Common.GetMapNumber(12)] = true;
        // In debug mode nothing is downloaded, and GetGUITexByName returns null.
        if (!GameManager.IsDebugMode)
        {
            StartCoroutine(IEFakePackageDownLoad());
            StartCoroutine(IEStart());
        }
	}

    /// <summary>
    /// Shows progress without downloading anything. Each of five rounds resets the percentage,
    /// raises it every 0.1 s for about two seconds, then counts one package. The whole run takes
    /// roughly ten seconds.
    /// </summary>
    IEnumerator IEFakePackageDownLoad()
    {
        int timeFake = 2;
        float step = 0.1f;
        for (int j = 0; j <= numberOfPackageFake; ++j)
        {
            _totalDownloadedPercent = 0;
            for (int i = 0; i < timeFake / step; ++i)
            {
                yield return new WaitForSeconds(step);
                _totalDownloadedPercent += step * 100;
            }
            numberOfPackageFakeDone++;
        }
        _totalDownloadedPercent = 0;        
    }

    IEnumerator IEStart()
    {
        // The loop waits at most about five one-second ticks for this request before choosing a
        // host.
        WWW checkIP = new WWW("http://google.com");
        float checkIPTimeout = 5;
        while (!checkIP.isDone && checkIPTimeout > 0)
        {
            yield return new WaitForSeconds(1);
            checkIPTimeout--;
        }        
        // Must run before any bundle URL is built, because tankTexURL stays empty until it is set.
        DefineHost();
        // With every batch, map and music flag already true, the guarded loops below end at once.
        // numberOfPacketDone starts at the full package count.
        isFirstbatchLoaded = true;
        isSecondbatchLoaded = true;
        isThirdBatchLoaded = true;
        isFourthBatchLoaded = true;
        isFifthBatchLoaded = true;
        isMapModelLoaded = true;
        isAllBGMLoaded = true;
		numberOfPacketDone = totalOfPackage;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(IELoadAllBackgroundMusic());
        }
        // Retries batch 0 until it succeeds. Each failure has already switched hosts, so retries
        // alternate between roots. Losing the connection raises the modal reload prompt.
        while (!isFirstbatchLoaded)
        {
            yield return StartCoroutine(IELoadBatchTextures(0));
            if (!isFirstbatchLoaded && !GameManager.CheckInternetConnection())
                isWaitingForReload = true;
        }
		// Clearing the current request makes TotalDownloadedPercent fall back to the stored value,
		// which is set to 100 here.
		singleDownloadingWWW = null;
        _totalDownloadedPercent = 100;        
		numberOfPacketDone = numberOfPackageFake + 1;	

        while (isFirstbatchLoaded && !isSecondbatchLoaded)
        {
            yield return StartCoroutine(IELoadBatchTextures(1));
            if (!isSecondbatchLoaded && !GameManager.CheckInternetConnection())
                isWaitingForReload = true;
        }
		singleDownloadingWWW = null;
        _totalDownloadedPercent = 100;        
		numberOfPacketDone = numberOfPackageFake + 2;

		isTexturesGUILoaded = true;			        
        _totalDownloadedPercent = 100;		
        numberOfPacketDone = numberOfPackageFake + 3;
           
		singleDownloadingWWW = null;        

		// Sized so that IELoadAllMapModels checks exactly maps 1 to 6 for null entries.
		mapModelObj = new GameObject[7];	

        while (isSecondbatchLoaded && !isMapModelLoaded)
        {			
            yield return StartCoroutine(IELoadAllMapModels());
            if (!isMapModelLoaded && !GameManager.CheckInternetConnection())
                isWaitingForReload = true;
        }
        _totalDownloadedPercent = 100;        
		PlayerData.SetCompleteDownloadEssensialBundle(version);
        _totalDownloadedPercent = 100;
		numberOfPacketDone = numberOfPackageFake + 4;		
		singleDownloadingWWW = null;
        if (!IsThisVersionDownload)
        {
            Logs.LogDownloadFinish();
        }
        isFinishLoading = true;
        // Polls once per frame until the touch-screen instance exists, and only then signals that
        // loading is done.
        while (TouchScreen.staticScript == null)
        {
            yield return new WaitForEndOfFrame();
        }
        TouchScreen.OnFinishedLoading();
        // Defers the background work while a level is loading, a tutorial is running or an in-game
        // scene is active, checking every 15 seconds.
        while (GameManager.IsLoadingLevel || InGameTutorialManager.IsTutorial() || GameManager.IsIngameScene())
            yield return new WaitForSeconds(15);

        while (isMapModelLoaded && !isAllBGMLoaded)
        {
            yield return StartCoroutine(IELoadAllBackgroundMusic());
        }

        // Cycles through tiers 2, 3 and 4 until all three flags are set. Each tier waits for a
        // non-game state and leaves a half-second gap. A tier that is already cached is served
        // from the cache when it is requested again.
        while (!isThirdBatchLoaded || !isFourthBatchLoaded || !isFifthBatchLoaded)
        {
            for (int i = 2; i < 5; ++i)
            {
                while (GameManager.IsLoadingLevel || InGameTutorialManager.IsTutorial() || GameManager.IsIngameScene())
                    yield return new WaitForSeconds(1);
                yield return StartCoroutine(IELoadBatchTextures(i));
                yield return new WaitForSeconds(.5f);
            }
        }

        // Records the full bundle. The next Start then sets isThisVersionDownload and logs no
        // download start.
        PlayerData.SetCompleteDownloadBundle(version);
	}

    /// <summary>
    /// Uses Common.tankTexURL when GameManager.IsVietNamIP() is true and Common.tankTexURLJP
    /// otherwise. It then appends a platform suffix. The Windows editor and unlisted platforms use
    /// the bare root.
    /// </summary>
    void DefineHost()
    {
        urlRoot = Common.tankTexURL;
        if (!GameManager.IsVietNamIP())
            urlRoot = Common.tankTexURLJP;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                tankTexURL = urlRoot + "android";
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                tankTexURL = urlRoot + "ios";
                break;
            case RuntimePlatform.WindowsEditor:
                tankTexURL = urlRoot;
                break;
            case RuntimePlatform.WP8Player:
                tankTexURL = urlRoot + "/bundles/WP/wp";
                break;
            default:
                tankTexURL = urlRoot;
                break;
        }
    }

    /// <summary>
    /// Toggles between the two roots and rebuilds the URL with the same suffix table as DefineHost,
    /// so the two switches must be kept in step. It is called on every download failure.
    /// </summary>
    void SwichHost()
    {
        if (urlRoot == Common.tankTexURL)
        {
            urlRoot = Common.tankTexURLJP;
        }
        else
        {
            urlRoot = Common.tankTexURL;
        }
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                tankTexURL = urlRoot + "android";
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                tankTexURL = urlRoot + "ios";
                break;
            case RuntimePlatform.WindowsEditor:
                tankTexURL = urlRoot;
                break;
            case RuntimePlatform.WP8Player:
                tankTexURL = urlRoot + "/bundles/WP/wp";
                break;
            default:
                tankTexURL = urlRoot;
                break;
        }
    }

    /// <summary>
    /// The window is 60% of the screen, centred horizontally, with its top at one third of the
    /// leftover height. On a 1920x1080 screen this gives a 1152x648 window at (384, 144), and a
    /// 648-pixel square status rect at (636, 144).
    /// </summary>
    void InitRect()
    {
        float height = Screen.height * .6f;
        float width = Screen.width * .6f;
        unlockWindow = new Rect((Screen.width - width) / 2, (Screen.height - height) / 3, width, height);
        loadingStatusRect = new Rect((Screen.width - height) / 2, (Screen.height - height) / 3, height, height);
    }

	// Update is called once per frame
	void Update () 
	{
        // This flag latches once the current request reports any progress, and it is never
        // cleared.
        if (!hasDownloadedSomeData && singleDownloadingWWW != null)
        {
            if (singleDownloadingWWW.progress > 0)
                hasDownloadedSomeData = true;
        }
		if(isLoadingGUITextures || isLoadingMapModels || !isFirstbatchLoaded || !isSecondbatchLoaded)
		{			
			if(loadGUITextureTimeout > 0)
			{
				loadGUITextureTimeout -= Time.deltaTime;
			}
		}
        if (tempBGMLoadTimeout > 0)
        {
            tempBGMLoadTimeout -= Time.deltaTime;
        }
        if (GameManager.CurrentSceneIndex == 0)
        {
            restartSceneCountdown -= Time.deltaTime;
            if (!isMapModelLoaded && restartSceneCountdown <= 0)
            {
                restartSceneCountdown = 300;
                isWaitingForReload = true;
            }
        }
        // Fires once, 15 seconds after a request is assigned. With no connection it sets the
        // restart countdown to 1. In scene 0 with map models still missing, the reload prompt then
        // appears about a second later.
        if (checkConnectionTimeout > 0)
        {
            checkConnectionTimeout -= Time.deltaTime;
            if (checkConnectionTimeout <= 0)
            {
                if (!GameManager.CheckInternetConnection())
                {
                    restartSceneCountdown = 1;
                }
            }
        }
	}
	
	/// <summary>
	/// Both windows use ID 0 and share the unlockWindow rect, so dragging either one moves the
	/// other.
	/// </summary>
	void OnGUI()
    {
        if (loadGUITextureTimeout <= 0 || isWaitingForReload)
        {
            Debug.Log(loadGUITextureTimeout);
            Debug.Log(isWaitingForReload);
            unlockWindow = GUI.ModalWindow(0,
            unlockWindow,
            DrawNotification,
            string.Empty,
            GameManager.Skin.window);
        }
        if (showChangedHost)
        {
            unlockWindow = GUI.ModalWindow(0,
            unlockWindow,
            DrawChangeHostNotification,
            string.Empty,
            GameManager.Skin.window);
        }
    }

    /// <summary>
    /// The button is 80% of the window width, centred, with a height of one fifth of its width, and
    /// sits 1.2 button heights above the bottom edge. A 1152x648 window gives a 921.6x184.32 button
    /// at (115.2, 426.8).
    /// </summary>
    void DrawNotification(int windowID)
    {
        float _width = unlockWindow.width * 4 / 5;
        float _x = (unlockWindow.width - _width) / 2;
        float _height = _width / 5;
        float _y = unlockWindow.height - _height * 1.2f;

        GUIStyle labelStyle = GameManager.Skin.label;
        // This edits the shared skin's label style in place, so its font size, 5% of the screen
        // height, also applies wherever GameManager.Skin.label is used later.
        labelStyle.fontSize = Mathf.RoundToInt(Screen.height * 5f / 100f);
        GUI.Label(new Rect(0,0, unlockWindow.width, unlockWindow.height),
           "Failed to download resource, please recheck your internet connection and try again",
            labelStyle);
        if (GUI.Button(new Rect(_x, _y, _width, _height), "OK", GameManager.Skin.GetStyle("IAPButton")))
        {
            // Clears the prompt and rearms the timeout. Outside the tutorial scene, it stops the
            // theme loop, reloads the scene and destroys this manager.
            isWaitingForReload = false;
            loadGUITextureTimeout = 180;
            if (!GameManager.IsInTutorialScene())
            {
                SoundManager.StopLoopingClip("Theme BG");
                GameManager.ReloadScene();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Shown while showChangedHost is true. Pressing OK hides it, rearms the timeout and restarts
    /// the whole IEStart sequence.
    /// </summary>
    void DrawChangeHostNotification(int windowID)
    {
        float _width = unlockWindow.width * 4 / 5;
        float _x = (unlockWindow.width - _width) / 2;
        float _height = _width / 5;
        float _y = _height;
        GUI.Label(new Rect(0,
            _y,
            loadingStatusRect.width,
            _height * 2),
            "Failed to connect to cdn1.example, now trying to connect to cdn2.example", GameManager.Skin.label );
        if (GUI.Button(new Rect(_x, _y + 2.5f * _height, _width, _height), "OK", GameManager.Skin.GetStyle("IAPButton")))
        {
            showChangedHost = false;
            loadGUITextureTimeout = 180;
            StartCoroutine(IEStart());
        }
    }

    /// <summary>
    /// Downloads one upgrade tier (0 to 4) for all tanks. The URL is built as
    /// "{root}tank0x{tier:00}tex{version}.unity3d", so tier 1 with CurrentVersion of 200 or more
    /// gives "tank0x01tex451.unity3d".
    /// </summary>
    IEnumerator IELoadBatchTextures(int upgradeNumber)
    {
		// Flags the tier as loading only for tanks that have that many upgrades.
		for(int i = 1;i <= 5;i++)
		{
			if(isLoadingTextures[i].Length > upgradeNumber)
			{
				isLoadingTextures[i][upgradeNumber] = true;	
			}
		}	
        string bundleVersion = "422";
        if (GameManager.CurrentVersion >= 200)
            bundleVersion = "451";
        WWW wwwBundle= WWW.LoadFromCacheOrDownload(string.Format("{0}tank0x{1:00}tex{2}.unity3d",tankTexURL, upgradeNumber, bundleVersion),version);
					
        singleDownloadingWWW = wwwBundle;	
        yield return wwwBundle;
        // On error, this switches hosts and leaves the batch flag false, so the caller's loop
        // retries.
        if(!String.IsNullOrEmpty(wwwBundle.error))
        {
            SwichHost();		
        }
        else
        {
            try
            {
                AssetBundle myLoadedAssetBundle = wwwBundle.assetBundle;	
                Object[] allTexesObj = myLoadedAssetBundle.LoadAll();				
                foreach(Object singleTexObj in allTexesObj)
                { 					
                    // Characters 4 and 5 of the asset name give the tank number, so "03" maps to
                    // tank 3. A short or non-numeric name throws, and the catch below switches
                    // hosts without marking the batch.
                    int tankNumber = int.Parse(singleTexObj.name.Substring(4,2));					
                    if(singleTexObj.name.Contains("destroy"))
                    {
                        dirtyTankTexture[tankNumber][upgradeNumber] = (Texture)singleTexObj;					
                    }
                    else
                    {
                        tankTexture[tankNumber][upgradeNumber] = (Texture)singleTexObj;
                        // Setting -1 takes the slot out of GetNextTextureToload's search.
                        loadingPriority[tankNumber][upgradeNumber] = -1;
                                            
                        isLoadingTextures[tankNumber][upgradeNumber] = false;
                        isTexturesLoaded[tankNumber][upgradeNumber] = true;
                    }
                }    			
                // Unload(false) frees the bundle but keeps the textures already stored in the
                // arrays usable.
                singleDownloadingWWW = null;
                wwwBundle.Dispose();
                myLoadedAssetBundle.Unload(false);			
			    if(upgradeNumber == 4)
				{
					isAllTexLoaded = true;
				}
                
                if(upgradeNumber == 0)
                {
                    isFirstbatchLoaded = true;
                }
                if (upgradeNumber == 1)
                {
                    isSecondbatchLoaded = true;
                }
                if (upgradeNumber == 2)
                {
                    isThirdBatchLoaded = true;
                }
                if (upgradeNumber == 3)
                {
                    isFourthBatchLoaded = true;
                }
                if (upgradeNumber == 4)
                {
                    isFifthBatchLoaded = true;
                }
			}    
			catch
			{
                SwichHost();
			}
		}
    }

    /// <summary>
    /// Loads the GUI texture bundle into guiTexture and sets isTexturesGUILoaded. After an error it
    /// switches hosts and waits 10 seconds. On failure isLoadingGUITextures stays true, which keeps
    /// IsDownloadingResources true and the GUI timeout counting.
    /// </summary>
    IEnumerator IELoadBGTextures()
    {
		isLoadingGUITextures = true;
        string bundleVersion = "422";
        if (GameManager.CurrentVersion >= 200)
            bundleVersion = "451";
        WWW wwwBundle=WWW.LoadFromCacheOrDownload(string.Format("{0}guitex{1}.unity3d",tankTexURL, bundleVersion), version);
        Debug.Log(wwwBundle.url);					
        singleDownloadingWWW = wwwBundle;		
        yield return wwwBundle;

        if(!String.IsNullOrEmpty(wwwBundle.error))
        {		
            Debug.Log(wwwBundle.error);
            SwichHost();		
            yield return new WaitForSeconds(10);
        }
        else
        {
			try
			{	
				AssetBundle myLoadedAssetBundle = wwwBundle.assetBundle;	
				Object[] allTexesObj = myLoadedAssetBundle.LoadAll();
                for (int i = 0; i < allTexesObj.Length; i++)
				{
					guiTexture[i] = (Texture)allTexesObj[i];
				}
                singleDownloadingWWW = null;
				wwwBundle.Dispose();	
				myLoadedAssetBundle.Unload(false);	
				isLoadingGUITextures = false;
				isTexturesGUILoaded = true;
			} 
			catch(Exception e)
			{
				Debug.Log("Exception " + e.Message);
                SwichHost();
			}
		}
    }
    public static void LoadMapModel(int mapNumber)
    {
        staticScript.StartCoroutine(staticScript.IELoadMapModels(mapNumber));
    }
    /// <summary>
    /// Maps 1 to 6 and 9 have bundle names. Any other number leaves the name empty, so the URL
    /// becomes just "road" followed by the version.
    /// </summary>
    IEnumerator IELoadMapModels(int mapNumber)
    {        
        _isLoadingSingleMapModel = true;
        string mapBundleName = string.Empty;
        switch (mapNumber)
        {
            case 1:
                mapBundleName = "dock";
                break;
            case 2:
                mapBundleName = "desert";
                break;
            case 3:
                mapBundleName = "city";
                break;
            case 4:
                mapBundleName = "forest";
                break;
            case 5:
                mapBundleName = "island";
                break;
            case 6:
                mapBundleName = "hagiang";
                break;
            case 9:
                mapBundleName = "lego";
                break;
        }
        string bundleVersion = "422";
        // The first matching branch wins. Android with version 203 or higher gets "451v3", others
        // with 202 or higher get "451v2", 200 or higher gets "451", and anything lower gets "422".
        // For example, iOS at version 203 gets "451v2".
        if(Application.platform == RuntimePlatform.Android && GameManager.CurrentVersion >= 203)
        {
            bundleVersion = "451v3";
        }
        else if(GameManager.CurrentVersion >= 202)
        {
            bundleVersion = "451v2";
        }
        else if(GameManager.CurrentVersion >= 200)
        {
            bundleVersion = "451";
        }
        string mapModelTexUrl = tankTexURL;
        // Android at version 203 or higher uses a fixed root, so SwichHost has no effect on these
        // map URLs.
        if(GameManager.CurrentVersion >= 203 && Application.platform == RuntimePlatform.Android)
        {
            mapModelTexUrl = "http://cdn1.example/bundles/Android/android";
        }
		WWW wwwBundle=WWW.LoadFromCacheOrDownload(string.Format("{0}road{1}{2}.unity3d",mapModelTexUrl, mapBundleName, bundleVersion), version);        
        singleDownloadingWWW = wwwBundle;
        Debug.Log("Assign singledownloadingwww as " + singleDownloadingWWW.url);
		yield return wwwBundle;
		if(!String.IsNullOrEmpty(wwwBundle.error))
		{	
            Debug.Log("wwwBundle.error: " + wwwBundle.error);
            SwichHost();
		}
		else
		{
            try
            {
                AssetBundle mapModelBundle = wwwBundle.assetBundle;
                // Grows the array to fit the map, so map 9 turns a seven-slot array into ten
                // slots.
                if (mapNumber >= mapModelObj.Length)
                    Array.Resize(ref mapModelObj, mapNumber + 1);
                mapModelObj[mapNumber] = mapModelBundle.mainAsset as GameObject;

                // When already in a game scene, the model is placed at the origin right away.
                if (GameManager.IsIngameScene())
                {
                    GameObject tempMapModelObj = Instantiate(mapModelObj[mapNumber]) as GameObject;
                    tempMapModelObj.transform.position = Vector3.zero;
                }
                Debug.Log("Assign singledownloadingwww as null");
                singleDownloadingWWW = null;
                wwwBundle.Dispose();				
                mapModelBundle.Unload(false);   
            } 
			catch(UnityException ue)
			{
				Debug.Log("Exception " + ue.Message);
                SwichHost();
			}
		}
        _isLoadingSingleMapModel = false;
    }

    /// <summary>
    /// Loads maps 1 to 6 one after another. Each map adds the integer 100 / 6 = 16, so the stored
    /// percentage ends at 96.
    /// </summary>
    IEnumerator IELoadAllMapModels()
    {
		isLoadingMapModels = true;
		_totalDownloadedPercent = 0;
		for(int mapNumber = 1; mapNumber <= 6; mapNumber++)
		{
			yield return StartCoroutine(IELoadMapModels(mapNumber));
			_totalDownloadedPercent += 100 / 6;
		}
		isMapModelLoaded = true;
		// This check must run before the loop below, because DestroyImmediate with
		// allowDestroyingAssets set to true destroys the model assets themselves, leaving the
		// slots reading as null.
		for (int i = 1; i < mapModelObj.Length; i++)
		{
			if(mapModelObj[i] == null)
			{
				isMapModelLoaded = false;
			}
		}
		for (int i = 1; i < mapModelObj.Length; i++)
		{
            DestroyImmediate(mapModelObj[i],true);
		}
		isLoadingMapModels = false;
    }
    /// <summary>
    /// Compares clips by name in a linear scan and skips null entries, so the same clip is never
    /// added twice.
    /// </summary>
    void TryToAddClip(AudioClip clip)
    {
        for (int i = 0; i < bgmClips.Count; i++)
        {
            if (bgmClips[i] != null&&bgmClips[i].name == clip.name)
                return;
        }
        bgmClips.Add(clip);
        Debug.Log("Add clip " + clip);
    }
    /// <summary>
    /// With shouldUse false, the method only fetches the bundle and marks the map loaded. With
    /// true, it adds the "map" + number clip, plus "map3_intro" for map 3 or "map4_2" for map 4.
    /// </summary>
    IEnumerator IELoadBackgroundMusic(int mapNumber, bool shouldUse)
    {
        tempBGMLoadTimeout = 30;
        isBGMLoadings[mapNumber] = true;
        string bundleVersion = "422";
        if (GameManager.CurrentVersion >= 200)
            bundleVersion = "451";
        WWW wwwBundle = WWW.LoadFromCacheOrDownload(string.Format("{0}map{1}bgm{2}.unity3d", tankTexURL, mapNumber, bundleVersion), version);
        yield return wwwBundle;
        if (!String.IsNullOrEmpty(wwwBundle.error))
        {
            Debug.Log(wwwBundle.error +  " " + wwwBundle.url);
            SwichHost();	        
            yield return new WaitForSeconds(10);
        }
        else
        {
            try
            {
                AssetBundle bgmBundle = wwwBundle.assetBundle;
                Debug.Log("IELoadBackgroundMusic: " + mapNumber);
                if (shouldUse)
                {                    
                    AudioClip mainClip = bgmBundle.Load("map" + mapNumber) as AudioClip;
                    Debug.Log("mainClip: " + mainClip);
                    TryToAddClip(mainClip);
                    AudioClip clip;
                    switch (mapNumber)
                    {
                        case 3:
                            clip = bgmBundle.Load("map3_intro") as AudioClip;
                            Debug.Log("clip: " + clip);
                            TryToAddClip(clip);
                            break;
                        case 4:
                            clip = bgmBundle.Load("map4_2") as AudioClip;
                            TryToAddClip(clip);
                            break;
                    }
                }
                wwwBundle.Dispose();
                bgmBundle.Unload(false);
                // Set only on success. The in-flight flag below is cleared whether the download
                // succeeded or failed.
                isBGMLoadeds[mapNumber] = true;
            }
            catch
            {
                SwichHost();	        
            }
        }
        isBGMLoadings[mapNumber] = false;        
    }
    /// <summary>
    /// Empties the shared list before loading one map's clips for use.
    /// </summary>
    public static void LoadBackgroundMusic(int mapNumber)
    {
        for (int i = 0; i < bgmClips.Count; i++)
        {
            bgmClips[i] = null;
        }
        bgmClips.Clear();
        Debug.Log("BGM cleared");
        staticScript.StartCoroutine(staticScript.IELoadBackgroundMusic(mapNumber,true));
    }
    /// <summary>
    /// Fetches map 2 first and then maps 1 and 3 to 6. Each waits in 10-second polls while in a
    /// game scene, plus half a second. The clips are then destroyed. The all-loaded check covers
    /// indices 1 to 12 and then resets every flag to false.
    /// </summary>
    IEnumerator IELoadAllBackgroundMusic()
    {
        yield return StartCoroutine(IELoadBackgroundMusic(2, false));
        for (int i = 1; i <= 6; ++i)
        {
            while (GameManager.IsIngameScene())
            {
                yield return new WaitForSeconds(10);
            }
            yield return new WaitForSeconds(0.5f);
            if (i != 2)
            {
                yield return StartCoroutine(IELoadBackgroundMusic(i, false));
            }
        }
        for (int i = 0; i < bgmClips.Count; i++)
        {
            DestroyImmediate(bgmClips[i], true);
        }
        isAllBGMLoaded = true;
        for (int i = 1; i < isBGMLoadeds.Length; ++i)
        {
            if (!isBGMLoadeds[i])
                isAllBGMLoaded = false;
            isBGMLoadeds[i] = false;
        }
    }
    /// <summary>
    /// Index 0 of the music flags is skipped, just as map numbers start at 1.
    /// </summary>
    public static bool IsDownloadingResources()
    {
        for (int i = 1; i < staticScript.isBGMLoadings.Length; ++i)
        {
            if (staticScript.isBGMLoadings[i])
                return true;
        }
        if (IsLoadingSingleMapModel)
            return true;
        if (staticScript.isLoadingGUITextures)
            return true;
        if (staticScript.singleDownloadingWWW != null)
            return true;
        return false;
    }
    public static bool IsBackgroundMusicLoaded(int mapNumber)
    {
        return true;
    }
    public static bool IsBackgroundMusicLoadTimeout()
    {
        return true;
    }
    /// <summary>
    /// Before loading finishes, the percentage is the elapsed share of the 30-second window, using
    /// integer maths. A remaining time of 21.4 becomes 21, giving (30 - 21) * 100 / 30 = 30.
    /// </summary>
    public static float LoadBGMProgressPercent(int mapNumber)
    {
        if (staticScript.isBGMLoadeds[mapNumber])
            return 100;
        else
            return ((30 - (int)staticScript.tempBGMLoadTimeout) * 100 / 30);
    }
	/// <summary>
	/// Searches linearly by name and returns null when nothing matches or in debug mode.
	/// </summary>
	public static Texture GetGUITexByName(string texName)
	{
        if (GameManager.IsDebugMode)
            return null;
		foreach(Texture tex in guiTexture)
		{
			if(tex != null && tex.name == texName)
				return tex;
		}
		return null;
	}
	/// <summary>
	/// Finds the row with the highest priority value across rows 1 to 5. Only a strictly greater
	/// value replaces an earlier row, so row 1 wins a tie. Within the chosen row, the first index
	/// holding that value is used. If no row is above -1, the result is {0, 0} and isAllTexLoaded
	/// is set.
	/// </summary>
	int[] GetNextTextureToload()
	{
		int index = 0;
		int nextTankLoad = 0;
		int numberOfUssage = -1;
		int array1MaxVal = Mathf.Max(loadingPriority[1]);
		if(array1MaxVal > numberOfUssage)
		{
			index = 1;
			numberOfUssage = array1MaxVal;
			nextTankLoad = Array.IndexOf(loadingPriority[1],numberOfUssage);
		}
		int array2MaxVal = Mathf.Max(loadingPriority[2]);
		if(array2MaxVal > numberOfUssage)
		{
			index = 2;
			numberOfUssage = array2MaxVal;
			nextTankLoad = Array.IndexOf(loadingPriority[2],numberOfUssage);
		}
		int array3MaxVal = Mathf.Max(loadingPriority[3]);
		if(array3MaxVal > numberOfUssage)
		{
			index = 3;
			numberOfUssage = array3MaxVal;
			nextTankLoad = Array.IndexOf(loadingPriority[3],numberOfUssage);
		}
		int array4MaxVal = Mathf.Max(loadingPriority[4]);
		if(array4MaxVal > numberOfUssage)
		{
			index = 4;
			numberOfUssage = array4MaxVal;
			nextTankLoad = Array.IndexOf(loadingPriority[4],numberOfUssage);
        }
        int array5MaxVal = Mathf.Max(loadingPriority[5]);
        if (array5MaxVal > numberOfUssage)
        {
            index = 5;
            numberOfUssage = array5MaxVal;
            nextTankLoad = Array.IndexOf(loadingPriority[5], numberOfUssage);
        }
        if (index == 0)
			isAllTexLoaded = true;
        int[] returnValue = new int[2];
        returnValue[0] = index;
        returnValue[1] = nextTankLoad;
		return returnValue;
	}
	/// <summary>
	/// Gives the slot a priority one above the current top, so a top value of 3 gives 4. When no
	/// slot is left, the method reads loadingPriority[0][0], which is -1, and the slot gets 0.
	/// </summary>
	public static void BumpPriority(int tankNumber ,int tankUgrade)
	{
		int[] numbers = staticScript.GetNextTextureToload();
		staticScript.loadingPriority[tankNumber][tankUgrade] = staticScript.loadingPriority[numbers[0]][numbers[1]] + 1;
	}
	
    /// <summary>
    /// True once a non-"destroy" texture has been stored for this tank and tier.
    /// </summary>
    public static bool IsTextureLoaded(int tankNumber, int tankUgrade)
    {
        return staticScript.isTexturesLoaded[tankNumber][tankUgrade];
    }
}
