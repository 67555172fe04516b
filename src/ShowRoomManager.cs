/*
 * Runs the tank-selection showroom: five tank models sit on a pedestal that turns 72 degrees per
 * step, and each tank's chosen upgrade decides which model, texture, stats and lock overlay are
 * shown. Swipes, arrow keys, upgrade buttons and the phone back button move selectedTankIndex and
 * the static upgradeIndexes array, and both survive scene reloads. Clicking a locked upgrade fills
 * unlockingTankNumber, unlockingUpgradeNumber and the prices, and OnGUI then draws the unlock
 * popup, which pays with gold, screws or tokens, converts screws to gold, or opens the shop. Shop
 * items start store purchases, and OnGUI polls their results from GameManager flags every frame.
 * PlayGame hands the final choice to a single-player map start or to the multiplayer tank lock.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ShowRoomManager : MonoBehaviour
{
	/// <summary>
	/// Set to the current instance in Awake; every static property and static method below reads or
	/// writes through it, so they need this scene's object to have woken first.
	/// </summary>
	private static ShowRoomManager staticScript;
	
	private GUISkin skin;
	private GUIStyle tankNameStyle;
	private GUIStyle goldLabelInBuyingStyle;
	private GUIStyle processingTransStyle;
	private GUIStyle ownedGoldScrewStyle;
	
	public Transform[] listCar;
	public Transform pedestal;
	public Transform groupTranslate;
	/// <summary>
	/// Index 0 to 4 into listCar, static so the last pick survives scene reloads; GameManager takes
	/// tank numbers, which are this index plus one.
	/// </summary>
	public static int selectedTankIndex = 2;
	public static int selectedTankUpgradeNumber = 0;
	/// <summary>
	/// Pedestal yaw that RotatePedestal saves and Start reapplies, so a reload shows the same tank
	/// facing front.
	/// </summary>
	public static float zAngleShowing = 136f;
	
	public InputChooseManager inputManager;
	public Transform blockBoxTransform;
	
	/// <summary>
	/// Remembered upgrade per tank index, kept across scene loads until ResetUpgradeIndexes; its
	/// length of 5 matches the wraparound in NextShow and PrevShow.
	/// </summary>
	static int[] upgradeIndexes = new int[5];
	/// <summary>
	/// Set by IECheckShouldUseWebView when the check URL answers with a non-empty body;
	/// ClickFreeScrew does nothing while it is false.
	/// </summary>
	public static bool hasPassedReview = false;
	
	#region GUI variables
	private bool isWebviewOpen = false;
	private float volumeBeforeWebOpen;
	
	private Rect ownedIconGoldRect;
	private Rect ownedGoldRect;
	private Rect ownedGoldLabelRect;
	private Rect ownedSumGoldRect;
	private Rect ownedIconScrewRect;
	private Rect ownedScrewRect;
	private Rect ownedScrewLabelRect;
	private Rect ownedSumScrewRect;
	private Rect loadingStatusRect;
	private Rect unlockWindowRect;
	private Rect unlockWindowSmallRect;
	private Rect bgLocalUnlockWindowHighRect;
	private Rect bgLocalUnlockWindowMiddleRect;
	private Rect tokenInstructionRect;	
	private Rect shopRect;
	private Rect[] shopItemInitialRects;
	private Rect[] shopItemMaxRects;
	private Rect[] shopItemRects;
	private Rect shopItemButtonRect;
	private Rect localBuyByGoldRect;
	private Rect localBuyByGold2Rect;
	private Rect localBuyByScrewRect;
	private Rect localBuyByScrew2Rect;
	private Rect localBuyByGoldLabelRect;
	private Rect localBuyByScrewLabelRect;
	private Rect localBuyByGoldButtonRect;
	private Rect localBuyByScrewButtonRect;
	private Rect localBuyByGoldIconRect;
	private Rect trialButtonRect;
	private Rect buyButtonRect;
	private Rect cancelButtonRect;
	private Rect cancelButtonNotEnoughRect;
	private Rect bgBlackFullScreenRect;
	public Texture bgBlackFullScreenTex;
	public Texture shopBGText;
	public Texture earnFreeTex;
	public Texture _1000ScrewTex;
	public Texture _5000ScrewTex;
	public Texture removeAdsTex;
	public Texture goldScrewLabelTex;
	public Texture goldScrew2LabelTex;
	public Texture goldIconTex;
	public Texture screwIconTex;
	public Texture shopButtonTex;	
	
	public Renderer bgLeft;
	public Renderer bgRight;
	public Texture unPauseTex;
	public Texture bgAlertTex;
	public Texture lineGradientTex;
	
	private string errorString = string.Empty;
	private string notificationString = string.Empty;
	#endregion New Gui
	#region oldGUI
	public Transform bgTransform;
	public Transform buttonsTransform;
	public Transform showSkillBtnTransform;
	public Transform nextButtonTransform;
	public Transform backButtonTransform;
	
	public UILabel nextButtonText;
	public UILabel backButtonText;
	
	public UILabel lbMoney;
	public UISlider barHealth;
	public UISlider barAttack;
	public UISlider barHanding;
	public UISlider barAccel;
	
	public Transform avatarIcon;
	public Texture[] avatarTexs;	
	
	private bool isShowingSkillDes = false;
	public GameObject skillDesBG;
	public UILabel skillDesText;
	
	public Material[] listUpgradeTankImage;	
	
	public GameObject LockTank;
	public GameObject loadingImageObj;
	
	private bool _enableInteraction = true;
	
	/// <summary>
	/// Interaction is off whenever the local flag is cleared or GameManager is showing a
	/// notification, so setting true alone does not bring input back.
	/// </summary>
	public static bool EnableInteraction {
		get {
			return staticScript._enableInteraction && !GameManager.IsShowingNotification;
		}
		set {
			staticScript._enableInteraction = value;
		}
	}
	
	/// <summary>
	/// Cleared while an unlock popup or the shop is up; it blocks tank navigation, PlayGame,
	/// BackMainMenu and upgrade clicks until AllowClickNonMoneyButton sets it again.
	/// </summary>
	private bool canClickNonMoneyButton = true;
	#endregion oldGUI
	
# region upgradeButtons
	private List<UnlockUpgradeButton> _upgradeButtons = new List<UnlockUpgradeButton>();	
		
	/// <summary>
	/// Button list shared through staticScript; UpdateUnlockStatus asks each entry to refresh after
	/// a tank change or a purchase.
	/// </summary>
	public static List<UnlockUpgradeButton> UpgradeButtons
	{
		get {
			return staticScript._upgradeButtons;
		}
		set {
			staticScript._upgradeButtons = value;
		}
	}
	
#endregion upgradeButtons
	
	public static Material[] ListUpgradeTankImage
	{
		get {
			return staticScript.listUpgradeTankImage;
		}
		set {
			staticScript.listUpgradeTankImage = value;
		}
	}
	
	bool isUnlockingTankLoaded;
	/// <summary>
	/// Tank number (1-based) and upgrade of the pending unlock popup; -1 means no popup, and OnGUI
	/// draws the popup only while the tank number is above zero.
	/// </summary>
	int unlockingTankNumber = -1;
	int unlockingUpgradeNumber = -1;
	int unlockPriceByGold;
	int unlockPriceByScrews;
	/// <summary>
	/// Page flags of the unlock popup; SetUnlockingTank and UnlockTankUpgrade clear them so each
	/// new popup starts on its first page.
	/// </summary>
	bool isNotEnoughGold = false;
	int missingGold = 0;
	bool isShowingTankUsedTrial = false;
	bool isShowingScrewQuestion = false;
	bool isShowingSmallFreeGold = false;
	bool isShopping = false;
	bool isProcessingClickShopItem = false;
	bool isShowingRequestProductFailue = false;
	
	/// <summary>
	/// While set, OnGUI shows the processing window instead of the shop, until OnPurchaseSuccessful
	/// or OnPurchaseFailed clears it.
	/// </summary>
	bool isProcessingTransaction = false;
	int transactionPhase = 0;
	bool isShowingErrorTransaction = false;
	bool isShowingNotification = false;
	
	bool isConnectedToInternet = false;
	/// <summary>
	/// Seconds between connectivity checks in Update; timeSinceLastPing keeps the remainder past
	/// each interval.
	/// </summary>
	float pingInterval = 15f;
	float timeSinceLastPing;
	
	float activeTimePassed = 0;
	float realTimePassed = 0;
	DateTime startSceneTime;
	bool isCoutingTimeout = false;
	/// <summary>
	/// Countdown restarted by StartCountingTimeout for each store purchase; when it reaches zero
	/// isTimedOut is set.
	/// </summary>
	float timeOutRemain = 300f; //5 mins
	bool isTimedOut = false;
	
	bool wasClickBackMainMenuBtn = false; //prevent spamming button!
	bool wasClickPlayGameBtn = false;
	
	bool isRotatingPedestal = false;
	/// <summary>
	/// Length in seconds of the shop-item pulse; the click coroutines wait the same time before
	/// acting, so the pulse finishes first.
	/// </summary>
	float timeScaleShopItem = 0.3f;
	float timeScaleShopItemCountdown = 0;
	int indexScaleShopItem = -1;
	
	bool isWeaponUnlocked;
	
	bool lookChooseTank = false; //jump this chose show if click phone back button
	
	/// <summary>
	/// Set true by LockChooseTankMultiplay; NextShow and PrevShow refuse to move once it is set.
	/// </summary>
	public bool LookChooseTank
	{
		get {
			return lookChooseTank;
		}
		set {
			lookChooseTank = value;
		}
	}
	
	#region unity method	
	/// <summary>
	/// Turns on upgrade 0 of every car so each model shows something before Start applies the
	/// remembered upgrades, and caches the shared GUI skin that InitStyles clones.
	/// </summary>
	void Awake()
	{
		staticScript = this;
		// Seeded from GameManager so the scene can open straight into the shop.
		isShopping = GameManager.IsShopping;
		selectedTankUpgradeNumber = 0;
		
		for (int i = 0; i < listCar.Length; i++)
		{
			listCar[i].GetComponent<CarShowRoom>().upgrades[0].gameObject.SetActive(true);
		}	
		
		skin = GameManager.Skin;
	}
		
	void Start()
	{
		if (GameManager.IsMultiplay)
			Logs.LogEnterShowRoomMultil();
		else
			Logs.LogEnterShowRoomSingle();
				
		ScaleScene();
		
		if(!inputManager)
			inputManager = gameObject.GetComponent<InputChooseManager>();
		// Restores the saved pedestal yaw so the selected tank faces front after a reload.
		pedestal.eulerAngles = new Vector3(pedestal.eulerAngles.x,zAngleShowing,pedestal.eulerAngles.z);
		// A swipe to the right goes back a tank and a swipe to the left goes forward, the same
		// mapping as the arrow keys in Update.
		inputManager._SlideRight+= PrevShow;
		inputManager._SlideLeft += NextShow;
		UnlockCarShow();
		//set active weapon appearance
		LockTank.SetActive(false);
		loadingImageObj.SetActive(false);
		
		// Applies each tank's remembered upgrade to its model; SetChosenUpgrade also writes
		// selectedTankUpgradeNumber, so after the loop it holds tank 4's value and the next line
		// sets it back for the selected tank.
		for (int i = 0; i < 5; i++)
		{
			SetChosenUpgrade(i, upgradeIndexes[i]);
		}
		
		selectedTankUpgradeNumber = upgradeIndexes[selectedTankIndex];
		UpdateCarInfo(selectedTankIndex, selectedTankUpgradeNumber);		
		
		// A tank on trial counts as usable; the lock overlay is shown only when the upgrade is
		// neither unlocked nor on trial.
		bool isUnlockedWeapon = GameManager.IsTankUnlocked(selectedTankIndex+1, selectedTankUpgradeNumber);
		if (!isUnlockedWeapon)
        	isUnlockedWeapon = GameManager.IsTankTrial(selectedTankIndex+1, selectedTankUpgradeNumber);
				
		if (!isUnlockedWeapon)
		{
			LockTank.SetActive(true);		
		}
		
		// InitStyles derives font sizes from the rects, so InitRects must run first.
		InitRects();
		InitStyles();
		
		realTimePassed = 0;
		startSceneTime = DateTime.Now;
		// Decides whether the no-product message offers RETRY; Update refreshes it every 15
		// seconds.
		isConnectedToInternet = GameManager.CheckInternetConnection();
		GameManager.CheckForAnyReward();
		
		//change text asset
		if(GameManager.CurrentVersion <= 109){
			
			bgLeft.material.mainTexture = TankTextureManager.GetGUITexByName("khung_select_tank2");
			bgRight.material.mainTexture = TankTextureManager.GetGUITexByName("khung_select_tank1");
			
			shopBGText = TankTextureManager.GetGUITexByName("khung_muaban");
		}		
		
		// The check runs at most once per session: GameManager.CheckedUseWebView is set only after
		// a reply with no error, so a failed request is tried again on the next Start.
		if (GameManager.CheckInternetConnection() && !GameManager.CheckedUseWebView)
		{
			StartCoroutine(IECheckShouldUseWebView());
		}
	}
	
	/// <summary>
	/// Requests Common.checkShouldUseWebview; any non-empty reply body enables ClickFreeScrew's app
	/// wall, while an empty one leaves it off but still marks the check as done.
	/// </summary>
	IEnumerator IECheckShouldUseWebView()
	{
		WWW checkWebViewWWW = new WWW(Common.checkShouldUseWebview);
		yield return checkWebViewWWW;
		if (string.IsNullOrEmpty(checkWebViewWWW.error))
		{
			if(!string.IsNullOrEmpty(checkWebViewWWW.text))
			{
				hasPassedReview = true;				
			}
			GameManager.CheckedUseWebView = true;
		}
	}
	
	public static void ResetUpgradeIndexes()
	{
		// A new zeroed array sets every tank's remembered upgrade back to 0.
		upgradeIndexes = new int[5];
	}
	
	/// <summary>
	/// Turns the pedestal by _angle degrees over one second and enables blockBoxTransform's
	/// collider meanwhile; OnNewTankSelected runs after the same second to refresh the lock overlay
	/// and disable the collider again.
	/// </summary>
	void RotatePedestal(float _angle)
	{
		blockBoxTransform.collider.enabled = true;
		
		Hashtable Z=new Hashtable();
		
		zAngleShowing = pedestal.eulerAngles.y + _angle;
		
		Z.Add("z",pedestal.eulerAngles.y + _angle);
		Z.Add("time",1f);
		Z.Add("islocal",true);
		iTween.RotateTo(pedestal.gameObject,Z);
		SoundManager.PlayClipEnum(SoundClipEnum.changeMap);
		StartCoroutine(OnNewTankSelected(1f));      
	}
	
	void Update()
	{
		// The selected car spins slowly only while the pedestal has no active tween, so the spin
		// does not fight the turn.
		if (pedestal.GetComponent<iTween>() == null)
		{
			listCar[selectedTankIndex].RotateAround(new Vector3(0, 1, 0), 1 * Time.deltaTime);
		}
		
		// GetKey is true every frame a key is held, but NextShow and PrevShow return while the
		// pedestal tween exists, so a held key steps one tank per one-second turn.
		if (canClickNonMoneyButton && EnableInteraction)
		{
			if(Input.GetKey(KeyCode.LeftArrow))
			{
				NextShow();
			}
			if(Input.GetKey(KeyCode.RightArrow))
			{
				PrevShow();
			}
		}
		
		activeTimePassed += Time.deltaTime;
		// Wall-clock seconds since Start, taken from DateTime.Now, so time scale and pausing do
		// not affect it.
		realTimePassed = (float)(DateTime.Now - startSceneTime).TotalSeconds;
		
		if (isCoutingTimeout)
		{
			timeOutRemain-=Time.deltaTime;
			if (timeOutRemain <= 0f)
			{
				isTimedOut = true;
			}
		}
		
		// Subtracting the interval instead of zeroing keeps the overshoot; e.g. at 15.02 s the
		// next interval is counted from 0.02 s.
		if (timeSinceLastPing > pingInterval)
		{
			isConnectedToInternet = GameManager.CheckInternetConnection();
			timeSinceLastPing-=pingInterval;
		}
		else
		{
			timeSinceLastPing+=Time.deltaTime;
		}
		
		//auto unlock AUTO CHOOSE TANK <0.5S
		if (GameManager.IsMultiplay)
		{
			// Counts the auto-choose timer down; on the frame it drops below zero while the player
			// is still choosing, the current selection is locked automatically.
			if (NetworkControllerManager.TimeAutoChooseTank >= 0)
			{
				NetworkControllerManager.TimeAutoChooseTank -= Time.deltaTime;
				
				if (NetworkControllerManager.IsChoosingTank && NetworkControllerManager.TimeAutoChooseTank < 0)
				{			
					LockChooseTankMultiplay(selectedTankIndex, selectedTankUpgradeNumber);
				}
			}
			
			// Once the choice is sent, a second timer runs; if it expires while still waiting, the
			// client flags the disconnect and drops the connection if connected.
			if (NetworkControllerManager.IsWaitingChooseTank && NetworkControllerManager.TimeAutoChooseTank <= 0 && NetworkControllerManager.TimeCheckPlayerInviAppTank >= 0)
			{
				NetworkControllerManager.TimeCheckPlayerInviAppTank -= Time.deltaTime;
				if (NetworkControllerManager.TimeCheckPlayerInviAppTank < 0)
				{
					NetworkControllerManager.DisconnectToServer = true;
					
					if (PhotonNetwork.connectionState == ConnectionState.Connected)
						PhotonNetwork.Disconnect();
				}
			}
		}		
		
		//update ui shop item
		if (timeScaleShopItemCountdown > 0)
		{
			// The countdown runs from timeScaleShopItem down to 0. Over its last half, t =
			// countdown/(half) falls from 1 to 0, so the rect eases from its max size back to its
			// initial size; e.g. with 0.3 s, at 0.075 s left t is 0.5, halfway between the two.
			if (timeScaleShopItemCountdown < timeScaleShopItem/2)
			{
				shopItemRects[indexScaleShopItem].x = Mathf.Lerp(shopItemInitialRects[indexScaleShopItem].x, shopItemMaxRects[indexScaleShopItem].x, timeScaleShopItemCountdown/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].y = Mathf.Lerp(shopItemInitialRects[indexScaleShopItem].y, shopItemMaxRects[indexScaleShopItem].y, timeScaleShopItemCountdown/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].width = Mathf.Lerp(shopItemInitialRects[indexScaleShopItem].width, shopItemMaxRects[indexScaleShopItem].width, timeScaleShopItemCountdown/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].height = Mathf.Lerp(shopItemInitialRects[indexScaleShopItem].height, shopItemMaxRects[indexScaleShopItem].height, timeScaleShopItemCountdown/(timeScaleShopItem/2));
		
			}
			
			// During the first half of the countdown this block moves the rect between the max and
			// initial rects instead.
			if (timeScaleShopItemCountdown > timeScaleShopItem/2)
			{
				shopItemRects[indexScaleShopItem].x = Mathf.Lerp(shopItemMaxRects[indexScaleShopItem].x, shopItemInitialRects[indexScaleShopItem].x, (timeScaleShopItemCountdown - 0.25f)/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].y = Mathf.Lerp(shopItemMaxRects[indexScaleShopItem].y, shopItemInitialRects[indexScaleShopItem].y, (timeScaleShopItemCountdown - 0.25f)/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].width = Mathf.Lerp(shopItemMaxRects[indexScaleShopItem].width, shopItemInitialRects[indexScaleShopItem].width, (timeScaleShopItemCountdown - 0.25f)/(timeScaleShopItem/2));
				shopItemRects[indexScaleShopItem].height = Mathf.Lerp(shopItemMaxRects[indexScaleShopItem].height, shopItemInitialRects[indexScaleShopItem].height, (timeScaleShopItemCountdown - 0.25f)/(timeScaleShopItem/2));		
			}
			
			timeScaleShopItemCountdown-=Time.deltaTime;
		}
	}
	
	void InitStyles()
	{
		// Styles are cloned so size changes do not alter the shared skin. At a 720 px screen the
		// top panel is about 162 px high, so the tank name font is capped at 24 px and the
		// processing text is set to 32 px.
		tankNameStyle = new GUIStyle(skin.GetStyle("UpperLabel"));
		tankNameStyle.fontSize = Mathf.Min(tankNameStyle.fontSize, Mathf.RoundToInt(bgLocalUnlockWindowHighRect.height*0.15f));
		
		goldLabelInBuyingStyle = new GUIStyle(skin.GetStyle("MiddleLeftLabelSmall"));
		goldLabelInBuyingStyle.fontSize = Mathf.Min(goldLabelInBuyingStyle.fontSize, Mathf.RoundToInt(localBuyByGoldLabelRect.height*0.6f));
		
		processingTransStyle = new GUIStyle(skin.GetStyle("UpperLabel"));
		processingTransStyle.fontSize = Mathf.RoundToInt(bgLocalUnlockWindowHighRect.height*0.2f);
		
		ownedGoldScrewStyle = new GUIStyle(skin.GetStyle("MiddleLabelSmall"));
		ownedGoldScrewStyle.wordWrap = false;
		// The owned-money label font fills the label rect's full height, and wrapping is off so a
		// long number stays on one line.
		ownedGoldScrewStyle.fontSize = Mathf.FloorToInt(ownedGoldLabelRect.height);
	}
			
	void InitRects()
	{
		// Lays out every IMGUI rect from Screen.height by scaling the pixel sizes of the source
		// art, e.g. a 596×450 popup and a 920×600 shop. Rects for labels, icons and buttons inside
		// a panel are relative to that panel because they are drawn inside GUI.BeginGroup or
		// window callbacks. At 720 px tall the gold panel is 180×45 at (54, 54), the unlock window
		// about 572×432, and the shop about 994×648, centred.
		float topOffset = Screen.height*0.075f;
		float leftOffset = topOffset;
		
		float goldHeight = Screen.height*0.0625f;
		float goldWidth = goldHeight*128f/32f;
		
		ownedGoldRect = new Rect(leftOffset, topOffset, goldWidth, goldHeight);
		// Offsets relative to ownedGoldRect's origin, in the 128×32 art's pixel units scaled to
		// goldWidth by goldHeight.
		ownedGoldLabelRect = new Rect(goldWidth*60f/128f, goldHeight*8f/32f, goldWidth*55f/128f, goldHeight*16f/32f);

		float iconGoldHeight = goldHeight;
		float iconGoldWidth = iconGoldHeight;
		ownedIconGoldRect = new Rect(goldWidth*0.1f, 0, iconGoldWidth, iconGoldHeight);
		
		//add sum object + rect here
		float sumGoldHeight = goldHeight;
		float sumGoldWidth = goldHeight*2;
		// The sum rect overlaps the last 5% of the gold panel and is two panel heights wide.
		ownedSumGoldRect = new Rect(ownedGoldRect.x + ownedGoldRect.width*0.95f, ownedGoldRect.y, sumGoldWidth, sumGoldHeight);
		
		float screwRectPas = 5;
		
		// The screw row sits one row plus a fixed 5 px gap below the gold row.
		ownedScrewRect = new Rect(leftOffset, topOffset + goldHeight + screwRectPas, goldWidth, goldHeight);
		ownedScrewLabelRect = new Rect(goldWidth*60f/128f, goldHeight*8f/32f, goldWidth*55f/128f, goldHeight*16f/32f);
		ownedIconScrewRect = new Rect(goldWidth*0.1f, 0, iconGoldWidth, iconGoldHeight);
		
		ownedSumScrewRect = new Rect(ownedScrewRect.x + ownedScrewRect.width*0.95f, ownedScrewRect.y, sumGoldWidth, sumGoldHeight);
		
		float buyByGoldHeight = sumGoldHeight*78f/66f;
		float buyByGoldWidth = buyByGoldHeight*91f/78f;
		
		float unlockWindowHeight = Screen.height*0.6f;
		float unlockWindowWidth = unlockWindowHeight*596f/450f;
		
		// Dividing the spare height by 3 rather than 2 puts the popup above the vertical centre.
		unlockWindowRect = new Rect((Screen.width - unlockWindowWidth)/2, (Screen.height - unlockWindowHeight)/3, unlockWindowWidth, unlockWindowHeight);
		
		float unlockWindowSmallHeight = Screen.height*0.3f;
		float unlockWindowSmallWidth = unlockWindowSmallHeight*596f/300f;
		unlockWindowSmallRect = new Rect((Screen.width - unlockWindowSmallWidth)/2, (Screen.height - unlockWindowSmallHeight)/3, unlockWindowSmallWidth, unlockWindowSmallHeight);
		
		loadingStatusRect = new Rect((Screen.width - unlockWindowWidth)/2, (Screen.height - unlockWindowHeight)/3, unlockWindowWidth, unlockWindowHeight);
		
		//SHOPING PAGE
	
		float shopHeight = Screen.height*0.9f;
		float shopWidth = shopHeight*920f/600f;
		
		float shopY = (Screen.height - shopHeight)/2;
		float shopX = (Screen.width - shopWidth)/2;
		
		shopRect = new Rect(shopX, shopY, shopWidth, shopHeight);
		//SHOP UNIT
		
		float shopItemWidth = shopWidth*200f/920f;
		float shopItemHeight = shopHeight*441f/600f;
		float shopItemPosY = shopHeight*37f/600f;
		
		shopItemRects = new Rect[4];		
		// The four shop items are 200/920 of the shop width, start 39/920 in and repeat every
		// 214/920, leaving a 14/920 gap; with a 993.6 px shop that is 216 px items every 231 px.
		shopItemRects[0] = new Rect(shopWidth*39f/920f, shopItemPosY, shopItemWidth , shopItemHeight);
		shopItemRects[1] = new Rect(shopWidth*39f/920f + shopWidth*214f/920f, shopItemPosY, shopItemWidth, shopItemHeight);
		shopItemRects[2] = new Rect(shopWidth*39f/920f + 2f*shopWidth*214f/920f, shopItemPosY, shopItemWidth , shopItemHeight);
		shopItemRects[3] = new Rect(shopWidth*39f/920f + 3f*shopWidth*214f/920f, shopItemPosY, shopItemWidth, shopItemHeight);
		
		//anh default
		shopItemInitialRects = new Rect[4];
		// Rect is a struct, so these copies keep the resting positions while shopItemRects change
		// during a pulse.
		shopItemInitialRects[0] = shopItemRects[0];
		shopItemInitialRects[1] = shopItemRects[1];
		shopItemInitialRects[2] = shopItemRects[2];
		shopItemInitialRects[3] = shopItemRects[3];
		
		//anh max size
		shopItemMaxRects = new Rect[4];		
		// Pulse target: 10% wider, grown by 5% of the width on each side so it stays centred, with
		// the height grown by the same absolute amount.
		shopItemMaxRects[0] = new Rect(shopWidth*39f/920f - shopItemWidth*0.05f, shopItemPosY - shopItemWidth*0.05f, shopItemWidth*1.1f , shopItemHeight + shopItemWidth*0.1f);
		shopItemMaxRects[1] = new Rect(shopWidth*39f/920f + shopWidth*214f/920f - shopItemWidth*0.05f, shopItemPosY - shopItemWidth*0.05f, shopItemWidth*1.1f, shopItemHeight + shopItemWidth*0.1f);
		shopItemMaxRects[2] = new Rect(shopWidth*39f/920f + 2f*shopWidth*214f/920f - shopItemWidth*0.05f, shopItemPosY - shopItemWidth*0.05f, shopItemWidth*1.1f , shopItemHeight + shopItemWidth*0.1f);
		shopItemMaxRects[3] = new Rect(shopWidth*39f/920f + 3f*shopWidth*214f/920f - shopItemWidth*0.05f, shopItemPosY - shopItemWidth*0.05f, shopItemWidth*1.1f, shopItemHeight + shopItemWidth*0.1f);

		shopItemButtonRect = new Rect(shopItemWidth*20f/266f, shopItemHeight*195f/275, shopItemWidth*226f/266f, shopItemHeight*60f/266f);
		
		//END SHOP UNIT
		
		float unlockItemWidth = unlockWindowRect.width*0.8f;
		float unlockItemPosX = (unlockWindowRect.width - unlockItemWidth)/2;
		
		float buyByGoldButtonHeight = unlockItemWidth*32f/175f;
		
		float buyByScrewHeight = unlockItemWidth*66f/233f;
		float buyByGoldWindowHeight = buyByGoldButtonHeight/1.5f;
		// Both rects start at the same place; DrawNameAndPrice moves localBuyByGoldRect's y every
		// frame, and the label and icon rects are relative to it.
		localBuyByGoldRect = new Rect(unlockItemPosX, buyByGoldWindowHeight, unlockItemWidth, buyByScrewHeight);
		localBuyByGold2Rect = new Rect(unlockItemPosX, buyByGoldWindowHeight, unlockItemWidth, buyByGoldButtonHeight);
		localBuyByGoldLabelRect = new Rect(unlockItemWidth*110f/233f, buyByScrewHeight*10f/66f, unlockItemWidth*114f/233f, buyByScrewHeight*34f/66f);
		localBuyByGoldButtonRect = new Rect(unlockItemWidth*85.6f/175f, buyByGoldButtonHeight*4.84f/32f, unlockItemWidth*85.6f/175f, buyByGoldButtonHeight*16.5f/32f);
		
		float localBuyByGoldIconHeight = localBuyByGoldLabelRect.height;
		float localBuyByGoldIconWidth = localBuyByGoldIconHeight*39f/36f;
		// The icon sits immediately left of the price label, with the label's height and a 39:36
		// aspect.
		localBuyByGoldIconRect = new Rect(localBuyByGoldLabelRect.x - localBuyByGoldIconWidth, localBuyByGoldLabelRect.y, localBuyByGoldIconWidth, localBuyByGoldIconHeight);

		float buyByGoldButtonWidth = unlockWindowRect.width*0.4f;
		float buyByGoldButtonHeight2 = buyByGoldButtonWidth*32f/175f;
		float buyByGoldWindowHeight2 = buyByGoldButtonWidth*66f/233f;
		// The screw buttons are 40% of the popup width, and the x leaves room for a neighbour of
		// the same width, which DrawBuyByGold draws as FREE GOLD right after localBuyByScrew2Rect.
		localBuyByScrewRect = new Rect((unlockWindowRect.width - 2f*buyByGoldButtonWidth)/2, unlockWindowRect.height*0.56f, buyByGoldButtonWidth, buyByGoldWindowHeight2);
		localBuyByScrew2Rect = new Rect((unlockWindowRect.width - 2f*buyByGoldButtonWidth)/2, unlockWindowRect.height*0.56f, buyByGoldButtonWidth, buyByGoldButtonHeight2);
		localBuyByScrewButtonRect = new Rect(buyByGoldButtonWidth*75.1f/175f, buyByGoldButtonHeight2*8.72f/32f, buyByGoldButtonWidth*85.6f/175f, buyByGoldButtonHeight2*21.38f/66f);
		localBuyByScrewLabelRect = new Rect(buyByGoldButtonWidth*100f/233f, buyByGoldWindowHeight2*18f/66f, buyByGoldButtonWidth*114f/233f, buyByGoldWindowHeight2*34f/66f);
		
		float cancelButtonMarginX = unlockWindowRect.width*0.05f;
		float cancelButtonWidth = unlockWindowRect.width*0.3f;
		float cancelButtonHeight = cancelButtonWidth*56f/196f;
		
		// Cancel sits at the bottom right with a 5% margin, and the not-enough variant is centred;
		// DrawUnlockQuestion and DrawScrewQuestion later move cancelButtonRect.x.
		cancelButtonRect = new Rect(unlockWindowRect.width - cancelButtonWidth - cancelButtonMarginX, unlockWindowRect.height - cancelButtonHeight*1.5f, cancelButtonWidth, cancelButtonHeight);
		cancelButtonNotEnoughRect = new Rect(unlockWindowRect.width/2 - cancelButtonWidth/2, unlockWindowRect.height - cancelButtonHeight*1.5f, cancelButtonWidth, cancelButtonHeight);
		
		// Trial and Buy share the cancel row's size and y, placed side by side from the left
		// margin.
		trialButtonRect = new Rect(0 + cancelButtonMarginX, cancelButtonRect.y, cancelButtonWidth, cancelButtonHeight);
		buyButtonRect = new Rect(trialButtonRect.x + trialButtonRect.width, trialButtonRect.y, cancelButtonWidth, cancelButtonHeight);
		
		bgBlackFullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		
		float bgLocalUnlockWindowWidth = unlockWindowRect.width;
		float bgLocalUnlockWindowHeight = bgLocalUnlockWindowWidth*169f/596f;
		bgLocalUnlockWindowHighRect = new Rect(0, 0, bgLocalUnlockWindowWidth, bgLocalUnlockWindowHeight);
		// The middle panel is a copy shifted down by 1.1 panel heights, leaving a 10% gap under
		// the top panel.
		bgLocalUnlockWindowMiddleRect = bgLocalUnlockWindowHighRect;
		bgLocalUnlockWindowMiddleRect.y+=bgLocalUnlockWindowHighRect.height*1.1f;
		
		// Relative to the middle panel's group, inset 5% on each side and 10% top and bottom.
		tokenInstructionRect = bgLocalUnlockWindowMiddleRect;
		tokenInstructionRect.x = tokenInstructionRect.width*0.05f;
		tokenInstructionRect.y = tokenInstructionRect.height*0.1f;
		tokenInstructionRect.width = tokenInstructionRect.width*0.9f;
		tokenInstructionRect.height = tokenInstructionRect.height*0.8f;
	}
		
	void OnEnable()
	{
		// Subscribed only while enabled, so a disabled showroom does not react to the back button.
		GameManager.ClickedPhoneBackButton += ClickedPhoneBackButton;
	}

	private void OnDisable()
	{		
		GameManager.ClickedPhoneBackButton -= ClickedPhoneBackButton;
	}
	
	void OnGUI()
	{
		GUI.depth = 0;
		if(isWebviewOpen)
			DrawUnpauseButton();
		
		// Ve phan ben ngoai: Diem, menu, cac GUI chung..
		if(AchievementHandler.IsShowingAchievement || isWebviewOpen || NetworkControllerManager.IsShowingDialog() || GameManager.IsLoadingLevel)
		{
			// While an achievement, web view, network dialog or level load is up, the money panel
			// is hidden and nothing else is drawn this frame.
			if(GoldAndScrewPanelUI.IsShowing)
				GoldAndScrewPanelUI.HidePanel();
			return;
		}
		DrawShopCorner();
		
		// Ve phan chua unlock
		// neu xe duoc unlock hoac dang unlock rieng le tung cai sub tank thi khong ve		
		if(!isWeaponUnlocked && unlockingTankNumber > 0 && !isShopping && isUnlockingTankLoaded)
		{			
			// Nen black
			if (EnableInteraction)
			{
				// The popup needs interaction enabled and the shop closed, and it is drawn as a
				// modal window so other controls ignore input while it is open.
				GUI.DrawTexture(bgBlackFullScreenRect, bgBlackFullScreenTex);				
				
				// Assigning the returned rect keeps the window's position between frames.
				unlockWindowRect = GUI.ModalWindow(0, unlockWindowRect, DrawUnlockQuestion, string.Empty, skin.GetStyle("NoBG"));
			}
		}
		
		// Ve phan shop item
		if(isShopping && !isProcessingTransaction && EnableInteraction)
		{			
			// Ve nen den
			
			GUI.DrawTexture(bgBlackFullScreenRect, bgBlackFullScreenTex);
			// Shop contents are drawn in shopRect's coordinates; shopItemRects are relative to it.
			GUI.BeginGroup(shopRect);
			DrawShopWindows();
			GUI.EndGroup();
		}
		
		if(isProcessingTransaction)
		{
			// The processing window replaces the shop while a purchase runs; each of the three
			// windows uses its own fixed id.
			loadingStatusRect = GUI.Window(8028, loadingStatusRect, DrawLoadingStatus, string.Empty, skin.GetStyle("NoBG"));
		}	
		
		if(isShowingErrorTransaction)
		{
			unlockWindowRect = GUI.Window(8029, unlockWindowRect, DrawPurchaseError, string.Empty, skin.GetStyle("NoBG"));
		}	
		
		if(isShowingNotification)
		{
			unlockWindowRect = GUI.Window(8030, unlockWindowRect, DrawNotification, string.Empty, skin.GetStyle("NoBG"));
		}
	}
	
	void DrawShopCorner()
	{
		// show coin, screw
		if (!GoldAndScrewPanelUI.IsShowing)
			GoldAndScrewPanelUI.ShowPanel(true);
// +click open shop		
		if (GUI.Button(ownedGoldRect, string.Empty, skin.GetStyle("NoBG")))
		{
			isShopping = true;
			DisallowClickNonMoneyButton();
		}
		
		if (GUI.Button(ownedSumGoldRect, string.Empty, skin.GetStyle("NoBG")))
		{
			isShopping = true;
			DisallowClickNonMoneyButton();
		}
		
		if (GUI.Button(ownedScrewRect, string.Empty, skin.GetStyle("NoBG")))
		{
			isShopping = true;
			DisallowClickNonMoneyButton();
		}
		
		if (GUI.Button(ownedSumScrewRect, string.Empty, skin.GetStyle("NoBG")))
		{
			isShopping = true;
			DisallowClickNonMoneyButton();
		}
	}
	
	private void DrawPurchaseError(int windowID)
	{
		// Shows errorString set by OnPurchaseFailed; OK only hides this window, since the
		// transaction state was already cleared.
		float bgLocalUnlockWindowWidth = unlockWindowRect.width;
		float bgLocalUnlockWindowHeight = bgLocalUnlockWindowWidth*169f/596f;
		Rect lockWindowRect = new Rect(0, 0, bgLocalUnlockWindowWidth, bgLocalUnlockWindowHeight);
		
		GUI.DrawTexture(lockWindowRect, bgAlertTex);
		GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), errorString, processingTransStyle);
		
		if (GUI.Button(new Rect(bgLocalUnlockWindowWidth/2 - bgLocalUnlockWindowWidth*0.4f/2, lockWindowRect.y + bgLocalUnlockWindowHeight, bgLocalUnlockWindowWidth*0.4f, bgLocalUnlockWindowWidth*0.1f), "OK", skin.GetStyle("IAPButton")))
		{
			isShowingErrorTransaction = false;
		}
	}
	
	private void DrawLoadingStatus(int windowID)
	{
		// Polled every frame while isProcessingTransaction is set: a finished purchase with both
		// error strings empty shows the success text, a cancel or fail string is passed to
		// OnPurchaseFailed and then cleared so it is handled once, and otherwise an animated wait
		// message is shown.
		float bgLocalUnlockWindowWidth = loadingStatusRect.width;
		float bgLocalUnlockWindowHeight = bgLocalUnlockWindowWidth*169f/596f;
		Rect lockWindowRect = new Rect(0, 0, bgLocalUnlockWindowWidth, bgLocalUnlockWindowHeight);
		
		GUI.DrawTexture(lockWindowRect, bgAlertTex);
		
		if(GameManager.PurchaseDone && string.IsNullOrEmpty(GameManager.PurchaseCancelErrorString) && string.IsNullOrEmpty(GameManager.PurchaseFailErrorString))
		{
			GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), "Congrat!", processingTransStyle);
			
			// A zero LastPurchaseAmount is shown as the ads removal; IEClickRemoveAds sets it to 0
			// when ads are already off.
			if (GameManager.LastPurchaseAmount > 0)
				GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), "\nYou have received " + GameManager.LastPurchaseAmount + " Screws", processingTransStyle);
			else {
					GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), "\nYou have disabled all Advertisings", processingTransStyle);
			}
			
			if (GUI.Button(new Rect(bgLocalUnlockWindowWidth/2 - bgLocalUnlockWindowWidth*0.4f/2, lockWindowRect.y + bgLocalUnlockWindowHeight, bgLocalUnlockWindowWidth*0.4f, bgLocalUnlockWindowWidth*0.1f), "GREAT", skin.GetStyle("IAPButton")))
			{
				// PurchaseDone is reset before closing so the next transaction starts from a
				// pending state.
				GameManager.PurchaseDone = false;
				OnPurchaseSuccessful();
			}
		}
		
		else if (GameManager.PurchaseCancelErrorString != string.Empty)
		{
			OnPurchaseFailed(GameManager.PurchaseCancelErrorString);
			GameManager.PurchaseCancelErrorString = string.Empty;
		}
		
		else if(GameManager.PurchaseFailErrorString != string.Empty)
		{
			OnPurchaseFailed(GameManager.PurchaseFailErrorString);
			GameManager.PurchaseFailErrorString = string.Empty;
		}
		
		else
		{
			// The cast binds before %, so whole seconds since level load give 0, 1 and 2 dots in
			// turn; e.g. 7.4 s gives 7 % 3 = 1 dot.
			int dotCount = (int)Time.timeSinceLevelLoad%3;
			string dots = string.Empty;
			for (int i = 0; i< dotCount; i++)
			{
				dots+=".";
			}
			
			GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), string.Format("Processing transaction! Please Wait{0}", dots), processingTransStyle);
		}
	}
	
	void DrawScrewQuestion()
	{
		// Second page of the unlock popup when screws run short; it moves cancelButtonRect into
		// the left half so BUY can take the right half, and BUY opens the shop.
		float popupItemWidth = unlockWindowRect.width*0.8f;
		
		float buyByGoldHeight = popupItemWidth*66f/233f;	
		
		GUI.DrawTexture(bgLocalUnlockWindowHighRect, bgAlertTex);
		GUI.Label(new Rect(unlockWindowRect.width*0.05f, unlockWindowRect.height*0.1f, unlockWindowRect.width*0.9f, unlockWindowRect.height*0.2f), "Not enough Screw", skin.GetStyle("MiddleLabel"));
		GUI.Label(new Rect(unlockWindowRect.width*0.1f, unlockWindowRect.height*0.15f, unlockWindowRect.width*0.8f, buyByGoldHeight), string.Format("Do you want to get more Screw?", missingGold), skin.GetStyle("MiddleLabel"));
			
		cancelButtonRect.x = unlockWindowRect.width*0.5f - cancelButtonRect.width;
		Rect buyMoreRect = new Rect(unlockWindowRect.width*0.5f, cancelButtonRect.y, cancelButtonRect.width, cancelButtonRect.height);
		
		if (GUI.Button(buyMoreRect, "BUY", skin.GetStyle("IAPButton")))
		{					
			isShopping = true;
			DisallowClickNonMoneyButton();				
		}	
	}
	
	void DrawTokenInstruction(int currentTokencount, bool lackTokenToBuy)
	{	
		// Token page: shows the held count out of 5 in red or green and offers BUY only once 5 are
		// held. BUY then pays unlockPriceByGold, or with too little gold switches the popup to the
		// not-enough-gold page with missingGold set.
		GUI.DrawTexture(bgLocalUnlockWindowMiddleRect, bgAlertTex);
		
		GUI.BeginGroup(bgLocalUnlockWindowMiddleRect);
		
		string tokenColor = "red";
		if (!lackTokenToBuy) tokenColor = "green";
		
		// The token id is the tank number followed by the two-digit upgrade, e.g. tank 3 upgrade 2
		// gives T302.
		GUI.Label(tokenInstructionRect, string.Format("Require Token <color=yellow>T{0}{1:00}</color>: <color={3}>{2}/5</color>.\nParticipate in events and complete daily missions to collect tank tokens.", unlockingTankNumber, unlockingUpgradeNumber, currentTokencount, tokenColor), tankNameStyle);
		
		GUI.EndGroup();
		
		if (!lackTokenToBuy && GUI.Button(buyButtonRect, "BUY", skin.GetStyle("IAPButton")))//Buy
		{		
			//unlock weapon by gold
			if(GameManager.Gold >= unlockPriceByGold)
			{					
                GameManager.Gold -= unlockPriceByGold;
                GameManager.ForCheckGold -= unlockPriceByGold;
                TransactionLog.AddAction(TransactionAction.BuyTank, unlockPriceByGold);
				
				// The record key packs tank and upgrade as tank*100 + upgrade, e.g. 302, followed
				// by the gold and screws paid.
				PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber*100 + unlockingUpgradeNumber, unlockPriceByGold, 0);
				// The achievement check runs before UnlockTankUpgrade, while this upgrade is still
				// locked; it skips this tank by number.
				CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
				UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
			}
			//not enough gold, show buy gold instruction
			else
			{
				isNotEnoughGold = true;					
						
				isShowingScrewQuestion = false;	
						
				missingGold = unlockPriceByGold - GameManager.Gold;
			}
		}
	}
	
	void DrawUnlockQuestion(int windowID)
	{
		// Window callback for the unlock popup, with coordinates relative to unlockWindowRect. It
		// draws one page: the screw question, the token page, or the normal page with Trial or
		// Free Screw, a gold or screw Buy button, and the name and price. trialButtonY is the top
		// of the name-and-price block and follows whichever panel is drawn.
		float popupItemWidth = unlockWindowRect.width*0.8f;
		float popupItemPosX = (unlockWindowRect.width - popupItemWidth)/2;		
		
		float buyByGoldHeight = popupItemWidth*66f/233f;
		float trialButtonY = buyByGoldHeight*0.2f;
		
		bool lackTokenToBuy = false;
		if (!isShowingScrewQuestion)
		{						
			// Upgrades flagged in Common.requireTokensToBuy use the token page in the top panel;
			// lackTokenToBuy becomes true below 5 tokens and later centres the cancel button.
			if(Common.requireTokensToBuy[unlockingTankNumber][unlockingUpgradeNumber] == true)
			{			
				trialButtonY = bgLocalUnlockWindowHighRect.y + buyByGoldHeight*0.2f;//move up
				GUI.DrawTexture(bgLocalUnlockWindowHighRect, bgAlertTex);
				
				int currentTokenCount = GameManager.GetTokenForTank(unlockingTankNumber, unlockingUpgradeNumber);
				lackTokenToBuy = currentTokenCount < 5;
				DrawTokenInstruction(currentTokenCount, lackTokenToBuy);
				
			} else {
				trialButtonY = bgLocalUnlockWindowMiddleRect.y + buyByGoldHeight*0.2f;//move up
			
				if(!isNotEnoughGold)//return normal buy
				{
					GUI.DrawTexture(bgLocalUnlockWindowMiddleRect, bgAlertTex);
				}
				else//buy by gold
				{
					GUI.DrawTexture(bgLocalUnlockWindowHighRect, bgAlertTex);
				}
				
				// Cancel shifts right so Trial and Buy fit to its left.
				cancelButtonRect.x = unlockWindowRect.width - unlockWindowRect.width*0.35f;
			
				// TRIAL appears only when HaveTankUsedTrial was true in SetUnlockingTank and gold
				// is not short; it selects the tank, starts the trial, and in multiplayer adds one
				// to the stored trial count.
				if(isShowingTankUsedTrial && !isNotEnoughGold)
				{					
					if (GUI.Button(trialButtonRect, "TRIAL", skin.GetStyle("IAPButton")))
					{					
						// unlock temp
						selectedTankIndex = unlockingTankNumber-1;			
						selectedTankUpgradeNumber = unlockingUpgradeNumber;	

						GameManager.TrialWeapon(unlockingTankNumber, unlockingUpgradeNumber);
						
						if (GameManager.IsMultiplay)
						{
							int multiplayTrialUsed = PlayerData.GetMultiplayTrialUsed(unlockingTankNumber, unlockingUpgradeNumber);
							PlayerData.SetMultiplayTrialUsed(unlockingTankNumber, unlockingUpgradeNumber, multiplayTrialUsed + 1);
						}
						
						LockTank.SetActive(false);
						loadingImageObj.SetActive(false);
						// The trial upgrade becomes this tank's remembered upgrade, and clearing
						// the unlocking numbers closes the popup on the next OnGUI.
						upgradeIndexes[selectedTankIndex] = selectedTankUpgradeNumber;	
						SetChosenUpgrade(selectedTankIndex, selectedTankUpgradeNumber);
						unlockingTankNumber = -1;
						unlockingUpgradeNumber = -1;
						AllowClickNonMoneyButton(0);
					}
				}
				else if(!isNotEnoughGold)
				{		
					if (GUI.Button(trialButtonRect, "Free Screw", skin.GetStyle("IAPButton")))
					{
						ClickFreeScrew();					
					}
				}
			
				// A gold price above zero picks the gold path; otherwise the screw price is used.
				if (unlockPriceByGold > 0)
				{
					DrawBuyByGold(popupItemPosX, trialButtonY, popupItemWidth, buyByGoldHeight);
				}
				else
				{
					DrawBuyByScrew(popupItemPosX, trialButtonY, popupItemWidth, buyByGoldHeight);
				}
			}
			
			if (!isNotEnoughGold)
			{
				DrawNameAndPrice(popupItemPosX, trialButtonY, popupItemWidth, buyByGoldHeight);
			}
		}
		else
		{
			DrawScrewQuestion();
		}
		
		// Cancel uses cancelButtonRect on the normal page and on the screw question, and the
		// centred rect when gold or tokens are short.
		Rect cancelButtonPos = cancelButtonRect;
		
		if (!isNotEnoughGold && !lackTokenToBuy)
		{
			cancelButtonPos = cancelButtonRect;
        }
		else if(isShowingScrewQuestion)
		{
			cancelButtonPos = cancelButtonRect;
		}
		else
		{
			cancelButtonPos = cancelButtonNotEnoughRect;
		}
		
			if (GUI.Button(cancelButtonPos, "CANCEL", skin.GetStyle("IAPButton")))
			{
			// Closing resets the unlocking numbers; navigation comes back only when the shop is
			// not also open.
			unlockingTankNumber = -1;
			unlockingUpgradeNumber = -1;
			if(!isShopping)
				AllowClickNonMoneyButton(0);
		}
	}
	
	void DrawNameAndPrice(float buttonX, float buttonY, float buttonWidth, float buttonHeight)
		{
		// Draws the tank name, a 1 px divider at 35% of the block height, and the price with its
		// gold or screw icon inside localBuyByGoldRect, whose y follows buttonY every frame.
		Rect lineRect = new Rect(buttonX, buttonY + buttonHeight*0.35f, buttonWidth, 1);
		
		GUI.Label(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), Common.GetTankName(unlockingTankNumber, unlockingUpgradeNumber), tankNameStyle);

		GUI.DrawTexture(lineRect, lineGradientTex);
		
		localBuyByGoldRect.y = buttonY + buttonHeight*0.3f;
		
		GUI.BeginGroup(localBuyByGoldRect);
		if (unlockPriceByGold > 0)
		{
			GUI.DrawTexture(localBuyByGoldIconRect, goldIconTex);
			GUI.Label(localBuyByGoldLabelRect, unlockPriceByGold.ToString(), goldLabelInBuyingStyle);
		}
		else
		{
			GUI.DrawTexture(localBuyByGoldIconRect, screwIconTex);
			GUI.Label(localBuyByGoldLabelRect, unlockPriceByScrews.ToString(), goldLabelInBuyingStyle);
		}
		GUI.EndGroup();
	}
	
	void DrawBuyByGold(float buttonX, float buttonY, float buttonWidth, float buttonHeight)
	{		
		// First page: BUY pays gold when there is enough, otherwise it switches to the not-enough
		// page. That page offers to convert just enough screws at 10 gold each and buy at once, or
		// opens the shop through FREE GOLD.
		if(!isNotEnoughGold)
		{
				if (GUI.Button(buyButtonRect, "BUY", skin.GetStyle("IAPButton")))
			{					
				//unlock weapon by gold
				if(GameManager.Gold >= unlockPriceByGold)
				{					
                    GameManager.Gold -= unlockPriceByGold;
                    GameManager.ForCheckGold -= unlockPriceByGold;
                    TransactionLog.AddAction(TransactionAction.BuyTank, unlockPriceByGold);
					PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber*100 + unlockingUpgradeNumber, unlockPriceByGold, 0);
					CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
					UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
				}
				//not enough gold, show buy gold instruction
				else
				{
					isNotEnoughGold = true;					
						
					isShowingScrewQuestion = false;	
						
					missingGold = unlockPriceByGold - GameManager.Gold;		
				}
			}
		}
		
		else
		{
			GUI.Label(new Rect(unlockWindowRect.width*0.05f, unlockWindowRect.height*0.1f, unlockWindowRect.width*0.9f, unlockWindowRect.height*0.2f), "Not enough Gold", skin.GetStyle("MiddleLabel"));
			GUI.Label(new Rect(unlockWindowRect.width*0.1f, unlockWindowRect.height*0.15f, unlockWindowRect.width*0.8f, buttonHeight), string.Format("Buy the missing {0} Gold?", missingGold), skin.GetStyle("MiddleLabel"));

			// Rounds up so the converted gold covers the gap; e.g. price 100 with 75 gold held
			// gives missingGold 25, 3 screws, 30 gold, and 5 gold left after the purchase.
			int numberScrewToBuy = Mathf.CeilToInt(missingGold/10f);
		
			buttonWidth = unlockWindowRect.width*0.45f;
			
			if (GUI.Button(localBuyByScrew2Rect, string.Empty, skin.GetStyle("IAPScrewButton")))
			{					
				//convert screw to gold				
				if(GameManager.Screws >= numberScrewToBuy)
				{					
					GameManager.Screws-=numberScrewToBuy;
					int goldRecieved = numberScrewToBuy*10;
					GameManager.Gold+=goldRecieved;
					GameManager.Gold-=unlockPriceByGold;
                    GameManager.ForCheckGold += goldRecieved;
                    GameManager.ForCheckGold -= unlockPriceByGold;
                    TransactionLog.AddAction(TransactionAction.ConvertScrewToGold, new int[] { numberScrewToBuy, goldRecieved });
                    TransactionLog.AddAction(TransactionAction.BuyTank, unlockPriceByGold);
                    TransactionLog.AddScrewAction(TransactionAction.ConvertScrewToGold, numberScrewToBuy);

					// The gold part recorded is what came from gold already held (100 − 25 = 75 in
					// the example), followed by the screws converted.
					PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber*100 + unlockingUpgradeNumber,
								unlockPriceByGold - missingGold, numberScrewToBuy);
					
					CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
					UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
				}
				//not enough screw, show buy gold instruction
				else
				{
						// Too few screws switches to the screw question page.
						isShowingScrewQuestion = true;
			}
		}
			GUI.BeginGroup(localBuyByScrew2Rect);
			GUI.Label(localBuyByScrewButtonRect, numberScrewToBuy.ToString(), skin.GetStyle("MiddleLabelSmall"));
		
			GUI.EndGroup();
			
			if (GUI.Button(new Rect(localBuyByScrew2Rect.x + localBuyByScrew2Rect.width, localBuyByScrew2Rect.y, localBuyByScrew2Rect.width, localBuyByScrew2Rect.height), "FREE GOLD", skin.GetStyle("IAPButton")))
			{
				isShopping = true;
				DisallowClickNonMoneyButton();
			}
		}
	}	
//	check archievement
	void CheckArchiementBUYUPGRAGES(int _tankNumber, int _tankUpdateNumber)
	{
		// ArchiementBUYUPGRAGES
				int[] list_upgrade_tank_acivements = {1,2,4};
				// Only upgrades 1, 2 and 4 count toward BUY_EACH_UPGRADE; any other upgrade
				// returns at once.
				if (Array.IndexOf(list_upgrade_tank_acivements, _tankUpdateNumber) < 0)
				{
					return;
				}
				bool isCompletedAchiventForThisUpgradeTank = true;
				// Complete when every other tank that has this upgrade type already has it
				// unlocked; the tank being bought is skipped because it is unlocked right after
				// this check.
				for (int i = 0; i < listCar.Length; i++)
				{
					if (_tankNumber != (i+1))
					{
						int tankNumber = i+1;
						//tank unlock coditions
						//has tank & can buy
						if (GameManager.HaveTankType(i+1, _tankUpdateNumber) &&
								!GameManager.IsTankUnlocked(i+1, _tankUpdateNumber))
						{
							isCompletedAchiventForThisUpgradeTank = false;
						}
					}
				}
				
				// HasAchievementDone keeps the achievement from being added twice for the same
				// upgrade.
				if (isCompletedAchiventForThisUpgradeTank && 
					!AchievementHandler.HasAchievementDone(AchievementIDEnum.BUY_EACH_UPGRADE, _tankUpdateNumber, 0))
				{
					 AchievementHandler.AddAchivement(AchievementIDEnum.BUY_EACH_UPGRADE, _tankUpdateNumber, 0);
				}
	}
	
	void DrawBuyByScrew(float buttonX, float buttonY, float buttonWidth, float buttonHeight)
	{	
	
			// BUY reads the screw price from Common.UnlockPricesScrew again at click time, indexed
			// by tank number minus one, and sets it to 0 in the Windows editor. With enough screws
			// it pays, records and unlocks; otherwise it shows the screw question page.
			if (GUI.Button(buyButtonRect, "BUY", skin.GetStyle("IAPButton")))
		{				
			Debug.Log(unlockingTankNumber);
			Debug.Log(unlockingUpgradeNumber);
			unlockPriceByScrews = Common.UnlockPricesScrew[unlockingTankNumber-1][ unlockingUpgradeNumber];			
				// free if test
				if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					unlockPriceByScrews = 0;
				}
				
			if(GameManager.Screws >= unlockPriceByScrews)
			{					
				GameManager.Screws -= unlockPriceByScrews;
                TransactionLog.AddScrewAction(TransactionAction.BuyTank, unlockPriceByScrews);

				PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber*100 + unlockingUpgradeNumber, 
						0, unlockPriceByScrews);
					CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);	
				UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
			}
			//not enough gold, show buy gold instruction
			else
			{
				isShowingScrewQuestion = true;
			}
		}
	}
	
	void DrawNoProductReceivedWindows()  //OK
	{
		// Drawn inside the shop group when a store item was clicked while product data was still
		// being requested. The message panel is shopRect.height*0.3 tall and 596/169 times that
		// wide, centred; offline it offers RETRY, which sets IsRequestingProduct and queries the
		// store again, and reuses the size variables to move CANCEL.
		float popupItemWidth = unlockWindowRect.width*0.8f;
		float popupItemPosX = (unlockWindowRect.width - popupItemWidth)/2;	

		float cancelButtonMargin = popupItemWidth/5;

		float cancelButtonMarginX = cancelButtonMargin;
		float cancelButtonWidth = shopRect.width*385f/920f;
		float cancelButtonHeight = shopRect.height*300f/600f;
		
		float cancelButtonSmallWidth = shopRect.width - 2f*cancelButtonWidth;
		float cancelButtonSmallHeight = cancelButtonSmallWidth*56f/196f;
		
		float messageWindowWidth = shopRect.height*0.3f;
		float messageWindowHeight = messageWindowWidth*596f/169f;
		
		Rect messageWindowRect = new Rect((shopRect.width - messageWindowHeight)/2, cancelButtonHeight - messageWindowWidth, messageWindowHeight, messageWindowWidth);
		
		GUI.DrawTexture(messageWindowRect, bgAlertTex);
		
		GUI.BeginGroup(messageWindowRect, skin.GetStyle("NoBG"));
		
		if(!isConnectedToInternet)
		{
			GUI.Label(new Rect(0, 0, messageWindowRect.width, messageWindowRect.height), "Please connect to the internet then press Retry", skin.label);
			
			if (GUI.Button(new Rect(messageWindowRect.width/2 - cancelButtonSmallWidth, messageWindowRect.height - 1.5f*cancelButtonMarginX, cancelButtonSmallWidth, cancelButtonMarginX), "RETRY", skin.GetStyle("IAPButton")))
			{
				GameManager.IsRequestingProduct = true;
				RequestProductData();
			}
			
			cancelButtonWidth = messageWindowRect.x + messageWindowRect.width/2;
			cancelButtonHeight = messageWindowRect.height - 1.5f*cancelButtonMargin;
			cancelButtonSmallHeight = cancelButtonMargin;
		}
		else
		{
			GUI.Label(new Rect(0, 0, messageWindowRect.width, messageWindowRect.height), "Contacting Server... please wait", skin.label);
		}
		
		GUI.EndGroup();
		
		if (GUI.Button(new Rect(cancelButtonWidth, cancelButtonHeight, cancelButtonSmallWidth, cancelButtonSmallHeight), "CANCEL", skin.GetStyle("IAPButton")))
		{
			// CANCEL only hides this message; the shop stays open.
			isShowingRequestProductFailue = false;
		}
	}
	
	void DrawShopWindows()
	{
		// Draws the shop page, or the no-product message while isShowingRequestProductFailue is
		// set. Item 0 only shows a notification; items 1 to 3 start coroutines that pulse the item
		// and then buy product 0, 1 or 2. isProcessingClickShopItem hides the item buttons during
		// the pulse so one tap cannot start two purchases.
		float popupItemWidth = unlockWindowRect.width*0.8f;
		float popupItemPosX = (unlockWindowRect.width - popupItemWidth)/2;	
		float cancelButtonMargin = popupItemWidth/5;
		
		float cancelButtonMarginX = cancelButtonMargin;
		// CANCEL is placed in shop coordinates at 390/932 across and 440/492 down, and its width
		// is what remains of the shop after two such offsets.
		float cancelButtonWidth = shopRect.width*390f/932f;
		float cancelButtonHeight = shopRect.height*440f/492f;
		
		float cancelButtonSmallWidth = shopRect.width - 2f*cancelButtonWidth;
		float cancelButtonSmallHeight = cancelButtonSmallWidth*84f/285f;
		
		if(isShowingRequestProductFailue)
		{
			DrawNoProductReceivedWindows();
		}
		else {		
			float spaceBetweenPack = 10;
			float gapXToTopLayer = 10;
			
			//kich co mot unit
			float shopItemWidth = (shopRect.width - 4 * 2 * spaceBetweenPack)/4;
			float shopUnitYPos = shopRect.height - gapXToTopLayer - Screen.height*0.15f;
			
			Rect backGroundRect = new Rect(0, 0, shopRect.width, shopRect.height);			
			GUI.DrawTexture(backGroundRect, shopBGText);
						
			GUI.DrawTexture(shopItemRects[0], earnFreeTex);
			
			if (!isProcessingClickShopItem && GUI.Button(shopItemRects[0], string.Empty, skin.GetStyle("NOBG")))
			{
				GameManager.ShowNotification("We temporary disabled this service at the moment, but you can complete daily missions to get more screw.");
			}
			
			GUI.DrawTexture(shopItemRects[1], _1000ScrewTex);
			
			if (!isProcessingClickShopItem && GUI.Button(shopItemRects[1], string.Empty, skin.GetStyle("NOBG")))
			{
				StartCoroutine(IEClick1000Screw());
			}
			
			GUI.DrawTexture(shopItemRects[2], _5000ScrewTex);
			
			if (!isProcessingClickShopItem && GUI.Button(shopItemRects[2], string.Empty, skin.GetStyle("NOBG")))
			{
				StartCoroutine(IEClick5000Screw());
			}
			
			GUI.DrawTexture(shopItemRects[3], removeAdsTex);
			
			if (!isProcessingClickShopItem && GUI.Button(shopItemRects[3], string.Empty, skin.GetStyle("NOBG")))
			{
					StartCoroutine(IEClickRemoveAds());
			}
			
			if (GUI.Button(new Rect(cancelButtonWidth, cancelButtonHeight, cancelButtonSmallWidth, cancelButtonSmallHeight), "CANCEL", skin.GetStyle("IAPButton")))
			{
				ClickCancelShopping();
			}
		}
	}
	
	void ClickCancelShopping()
	{
		// Closes the shop; navigation comes back only if no unlock popup is still pending
		// underneath, and a reward check runs unless one is already running.
		isShopping = false;
		if(unlockingUpgradeNumber < 0)
			AllowClickNonMoneyButton(0);
		
		if(!GameManager.IsCheckingReward)
			GameManager.CheckForAnyReward();
	}
	
	IEnumerator IEClickFreeEarnGold()
	{
		// Pulses item 0 for timeScaleShopItem seconds, then calls ClickFreeScrew.
		isProcessingClickShopItem = true;
		timeScaleShopItemCountdown = timeScaleShopItem;
		indexScaleShopItem = 0;
		yield return new WaitForSeconds(timeScaleShopItem);
		ClickFreeScrew();		
		isProcessingClickShopItem = false;
	}
	
	IEnumerator IEClick1000Screw()
	{
		// Pulses item 1, then, unless an ad is playing, either shows the no-product message while
		// product data is still being requested, or buys product 0 with PurchaseDone cleared and
		// the 300 s timeout counting, which switches OnGUI to the processing window.
		isProcessingClickShopItem = true;
		timeScaleShopItemCountdown = timeScaleShopItem;
		indexScaleShopItem = 1;
		yield return new WaitForSeconds(timeScaleShopItem);
		if(!GameManager.IsAdColonyPlaying)
		{		
			if(GameManager.IsRequestingProduct)
			{
				isShowingRequestProductFailue = true;
			}
			else
			{
				PurchaseProduct(0, 1);
				isProcessingTransaction = true;
				GameManager.PurchaseDone = false;
				StartCountingTimeout();
			}
		}
		isProcessingClickShopItem = false;		
	}
	
	IEnumerator IEClick5000Screw()
	{
		// Same flow as IEClick1000Screw, for item 2 and product index 1.
		isProcessingClickShopItem = true;
		timeScaleShopItemCountdown = timeScaleShopItem;
		indexScaleShopItem = 2;
		yield return new WaitForSeconds(timeScaleShopItem);
		if(!GameManager.IsAdColonyPlaying)
		{		
			if(GameManager.IsRequestingProduct)
			{
				isShowingRequestProductFailue = true;
			}
			else
			{
				PurchaseProduct(1, 1);
				isProcessingTransaction = true;
				GameManager.PurchaseDone = false;
				StartCountingTimeout();
			}
		}
		isProcessingClickShopItem = false;
	}
	
	IEnumerator IEClickRemoveAds()
	{
		// Same flow for item 3 and product index 2; when ads are already off it skips the store
		// and marks a finished purchase of amount 0, so the processing window shows the ads
		// message at once.
		isProcessingClickShopItem = true;
		timeScaleShopItemCountdown = timeScaleShopItem;
		indexScaleShopItem = 3;
		yield return new WaitForSeconds(timeScaleShopItem);
		if(!GameManager.IsAdColonyPlaying)
		{		
			if(GameManager.IsRequestingProduct)
			{
				isShowingRequestProductFailue = true;
			}
			else
			{
				isProcessingTransaction = true;
				
				if (GameManager.IsAdEnabled)
				{
					PurchaseProduct(2, 1);
					GameManager.PurchaseDone = false;
					StartCountingTimeout();
				}
				else
				{
					GameManager.LastPurchaseAmount = 0;
					GameManager.PurchaseDone = true;
				}
			}
		}
		isProcessingClickShopItem = false;
	}
#endregion GUI
	void DrawUnpauseButton()
	{
		if(GUI.Button(new Rect(Screen.width - Screen.height*0.05f, 0, Screen.height*0.05f, Screen.height*0.05f), unPauseTex))
		{			
		}
	}
	
	void DrawNotification(int windowID)
	{
		// Shows notificationString; OK hides the window.
		float bgLocalUnlockWindowWidth = unlockWindowRect.width;
		float bgLocalUnlockWindowHeight = bgLocalUnlockWindowWidth*169f/596f;
		Rect lockWindowRect = new Rect(0, 0, bgLocalUnlockWindowWidth, bgLocalUnlockWindowHeight);
		
		GUI.DrawTexture(lockWindowRect, bgAlertTex);
		GUI.Label(new Rect(bgLocalUnlockWindowWidth*0.05f, bgLocalUnlockWindowHeight*0.05f, bgLocalUnlockWindowWidth*0.9f, bgLocalUnlockWindowHeight*0.9f), notificationString, skin.GetStyle("UpperLabel"));
		
		if (GUI.Button(new Rect(bgLocalUnlockWindowWidth/2 - bgLocalUnlockWindowWidth*0.4f/2, lockWindowRect.y + bgLocalUnlockWindowHeight, bgLocalUnlockWindowWidth*0.4f, bgLocalUnlockWindowWidth*0.1f), "OK", skin.GetStyle("IAPButton")))
		{
			isShowingNotification = false;
		}
	}
	
	void ClickFreeGold()
	{
		ClickFreeScrew();
	}
	
	void ClickFreeScrew()
	{
		// Opens the app wall only after IECheckShouldUseWebView has set the static flag; otherwise
		// the click does nothing.
		if (!hasPassedReview)
		{
			return;
		}
		
		TapForTap.ShowAppWall();
	}
	
	void RequestProductData()
	{
		// Asks the billing plugin for the products listed in Common.skuIdentifiers.
		GoogleIAB.queryInventory(Common.skuIdentifiers);
	}
	
	void PurchaseProduct(int productIndex, int quantity)
	{
		// Starts a store purchase of Common.skuIdentifiers[productIndex]; any exception, including
		// an index past the end of the list, is only logged.
		try
		{
			GameManager.isFakePurchase = false;
			GoogleIAB.purchaseProduct(Common.skuIdentifiers[productIndex]);
		}
		
		catch
		{
			Debug.LogError("Can't get product list");
		}
	}
	
	//show next tank
	void NextShow()
	{		
		// Blocked while navigation is disabled, after the multiplayer choice is locked, or while
		// the pedestal is still turning. Moving drops any pending unlock, steps to the next of 5
		// tanks with wraparound (4 goes to 0), restores that tank's remembered upgrade and turns
		// the pedestal 72 degrees, a fifth of a circle.
		if (!canClickNonMoneyButton || lookChooseTank)
			return;
		
		if (pedestal.GetComponent<iTween>() != null)
			return;
		
		if(canClickNonMoneyButton)
		{
			unlockingTankNumber = -1;
			unlockingUpgradeNumber = -1;
			
			if(!isShopping)
				AllowClickNonMoneyButton(0);
		}
		
		isRotatingPedestal = true;
		selectedTankIndex ++;
		if (selectedTankIndex >4)
		{
			selectedTankIndex = 0;
		}			
		
		selectedTankUpgradeNumber = upgradeIndexes[selectedTankIndex];
				
		UpdateCarInfo(selectedTankIndex, selectedTankUpgradeNumber);
		
		//show weapon appearance
		SetChosenUpgrade (selectedTankIndex, selectedTankUpgradeNumber);
		
		RotatePedestal(72);
	}
	
	//show prev tank
	void PrevShow()
	{		
		// Mirror of NextShow: steps back with 0 wrapping to 4 and turns the pedestal by −72
		// degrees.
		if (!canClickNonMoneyButton || lookChooseTank)
			return;
		
		if (pedestal.GetComponent<iTween>() != null)
			return;
		
		if(canClickNonMoneyButton)
		{
			unlockingTankNumber = -1;
			unlockingUpgradeNumber = -1;
			
			if(!isShopping)
				AllowClickNonMoneyButton(0);
		}
		
		isRotatingPedestal = true;
		selectedTankIndex --;
		if (selectedTankIndex <0)
		{
			selectedTankIndex = 4;
		}
		
		selectedTankUpgradeNumber = upgradeIndexes[selectedTankIndex];
		
		UpdateCarInfo(selectedTankIndex, selectedTankUpgradeNumber);
		
		//show weapon appearance
		SetChosenUpgrade(selectedTankIndex, selectedTankUpgradeNumber);

		RotatePedestal(-72);
	}
	
	IEnumerator OnNewTankSelected(float delay)
	{
		// Runs once the one-second turn ends: hides both overlays if the upgrade is unlocked,
		// shows the lock if it is locked but loaded, and the loading image otherwise. It then
		// refreshes the upgrade buttons, disables the input blocker and clears isRotatingPedestal
		// so PlayGame accepts clicks.
		yield return new WaitForSeconds(delay);
		
		selectedTankUpgradeNumber = upgradeIndexes[selectedTankIndex];
		bool isWeaponUnlocked = GameManager.IsTankUnlocked(selectedTankIndex+1, selectedTankUpgradeNumber);

		if (isWeaponUnlocked)
		{
		   LockTank.SetActive(false);
		   loadingImageObj.SetActive(false);
		}
		else if (isUnlockingTankLoaded)
		{
		   LockTank.SetActive(true);
		   loadingImageObj.SetActive(false);
		}
		else
		{
		   loadingImageObj.SetActive(true);
		}
		
		UpdateUnlockStatus();
		
		blockBoxTransform.collider.enabled = false;

		isRotatingPedestal =false;
	}
	
	void UpdateUnlockStatus()
	{
		for (int i = 0; i < UpgradeButtons.Count; i++)
		{
			UpgradeButtons[i].UpdateUnlockStatus();
		}
	}
	
	void UnlockCarShow()
	{
		 // Marks each car whose tank number (index + 1) is in GameManager.UnlockedTanks; PlayGame
		 // requires this mark.
		 for (int i = 0; i < listCar.Length; i++)
		 {
			if (GameManager.UnlockedTanks.Contains(i + 1))
			{
				 listCar[i].GetComponent<CarShowRoom>().wasUnlock = true;
			}
		 }
	}
			
	void BackMainMenu()
	{
		// Ignored after either scene-changing button was pressed, or while an achievement or
		// dialog is up. Otherwise clears the button labels and loads scene 1 for a death map, 14
		// during an event, or 3 otherwise; in multiplayer it first disconnects and resets the
		// network manager's reconnect and matchmaking flags.
		if(wasClickBackMainMenuBtn || wasClickPlayGameBtn || AchievementHandler.IsShowingAchievement || NetworkControllerManager.IsShowingDialog())
			{
			return;
		}
		
		if(canClickNonMoneyButton)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, parent: pedestal);
			
			Debug.Log("nextButtonText.text = empty");
			nextButtonText.text = string.Empty;
			backButtonText.text = string.Empty;
			
			// Set before loading, so repeated clicks in the frames before the scene changes are
			// ignored.
			wasClickBackMainMenuBtn = true;
			
			if(GameManager.IsDeathMap){
				GameManager.LoadScene(1);
			}
			else if(EventManager.IsPlayingInEvent){
				GameManager.LoadScene(14);
			}
			else if(!GameManager.IsMultiplay)				
				GameManager.LoadScene(3);
			else
			{
                PhotonNetwork.Disconnect();
				NetworkControllerManager.DisconnectToServer = false;
				NetworkControllerManager.ReconnectingToServer = false;
				NetworkControllerManager.IsFindingMatch = false;
				GameManager.LoadScene(3);
			}
		}
		else
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, parent: pedestal);
		}
	}
	
	void PlayGame()
	{
		// Starts play with the shown tank only if the pedestal is not turning, the car is marked
		// unlocked, the lock overlay is hidden and the upgrade is loaded; otherwise it plays the
		// bad sound. Single player and death maps go to LoadMapScene, storing the death-match
		// choice first, and multiplayer locks the choice unless a disconnect is flagged.
		if (isRotatingPedestal || AchievementHandler.IsShowingAchievement || NetworkControllerManager.IsShowingDialog())
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, parent: pedestal);
			return;
		}
		
		if(wasClickPlayGameBtn || wasClickBackMainMenuBtn)
		{
			return; //prevent clicking NEXT in low fps
		}
		
		if (GameManager.IsMultiplay)
			Logs.LogShowRoomNextMultil();
		else
			Logs.LogShowRoomNextSingle();
		
		if(canClickNonMoneyButton)
		{
			if (listCar[selectedTankIndex].GetComponent<CarShowRoom>().wasUnlock && !LockTank.activeSelf && isUnlockingTankLoaded)
			{
				SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, parent: pedestal);
				
				if(!GameManager.IsMultiplay || GameManager.IsDeathMap)
				{
					if (GameManager.IsDeathMap)
	                {
	                    GameManager.SelectedDeathmatchTankNumber = selectedTankIndex + 1;
	                    GameManager.SelectedDeathmatchTankUpgrade = selectedTankUpgradeNumber;
	                }
					LoadMapScene();
				}
				else if(!NetworkControllerManager.DisconnectToServer && !GameManager.IsDeathMap)
				{
					LockChooseTankMultiplay(selectedTankIndex, selectedTankUpgradeNumber);
				}
				
                Debug.Log("nextButtonText.text = empty");
				
				nextButtonText.text = string.Empty;
				backButtonText.text = string.Empty;
				
				// Set in both branches, so a second tap is ignored even while the lock message is
				// in flight.
				wasClickPlayGameBtn = true;
			}
			else
			{
				SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, parent: pedestal);
			}
			
		}
		else
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, parent: pedestal);
		}
	}
	
	void LockChooseTankMultiplay(int _selectedTankNumber, int _selectedTankUpgradeNumber)
	{
		// Fixes the multiplayer pick: lookChooseTank stops further navigation, and the network
		// manager moves from choosing to waiting, which starts the timeout in Update. A pick that
		// is not usable falls back to upgrade 0. The master client applies it through
		// GameManager.OnServerLockChooseTank, other clients send tank number (index + 1), upgrade
		// and their network number, and nothing is sent when not connected.
		lookChooseTank = true;//block send mess
		NetworkControllerManager.IsChoosingTank = false;
		NetworkControllerManager.IsWaitingChooseTank = true;
		
		if (listCar[_selectedTankNumber].GetComponent<CarShowRoom>().wasUnlock && !LockTank.activeSelf && isUnlockingTankLoaded)
		{
			
		}
		else
		{
			_selectedTankUpgradeNumber = 0;//set tank default: check both master and another client
		}
		
		if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
			GameManager.OnServerLockChooseTank(0, _selectedTankNumber + 1, _selectedTankUpgradeNumber);
		else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom)
			NetworkControllerManager.LookChooseTankClient(_selectedTankNumber + 1, _selectedTankUpgradeNumber, GameManager.NetworkNumber);
	}
	
	void AllowClickNonMoneyButton(float delay)
	{
		// Navigation is re-enabled from a coroutine after the delay, not directly inside the
		// caller.
		StartCoroutine(IEAllowClickNonMoneyButton(delay));
	}
	
	IEnumerator IEAllowClickNonMoneyButton(float delay)
	{
		yield return new WaitForSeconds(delay);
		canClickNonMoneyButton = true;
	}
	
	void DisallowClickNonMoneyButton()
	{
		canClickNonMoneyButton = false;
	}
	
	void OnUpgradeClick(GameObject senderButtonObj)
	{
		// Handles an upgrade button whose GameObject name carries the upgrade index after its
		// first 11 characters; int.Parse throws if that tail is not a number. An unlocked or trial
		// upgrade is selected and remembered. A locked one shows the lock overlay and opens the
		// unlock popup; if it was not the remembered upgrade it also becomes remembered and its
		// model is shown.
		if(AchievementHandler.IsShowingAchievement || NetworkControllerManager.IsShowingDialog())
			return;
		
		if(canClickNonMoneyButton && EnableInteraction) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, parent: pedestal);
			LockTank.SetActive(false);
			int upgradeIndex = int.Parse(senderButtonObj.name.Substring(11));
			
			if (IsTextureDownloaded(upgradeIndex))
			{
				loadingImageObj.SetActive(false);
			}
			
			int tankNumber = selectedTankIndex+1;

			isWeaponUnlocked = GameManager.IsTankUnlocked(tankNumber, upgradeIndex);
			
			if (!isWeaponUnlocked)
				isWeaponUnlocked = GameManager.IsTankTrial(tankNumber, upgradeIndex);
				
			if (isWeaponUnlocked)
			{
				LockTank.SetActive(false);
				loadingImageObj.SetActive(false);
				upgradeIndexes[selectedTankIndex] = upgradeIndex;	
				// Skips reapplying the model when this upgrade is already displayed.
				if (selectedTankUpgradeNumber != upgradeIndex)
					SetChosenUpgrade(selectedTankIndex, upgradeIndex);										
			}
			else
			{
				if (IsTextureDownloaded(upgradeIndex))
				{
					LockTank.SetActive(true);
				}
				else
				{
					loadingImageObj.SetActive(true);
				}
				if (upgradeIndexes[selectedTankIndex] == upgradeIndex)
				{
					if (CanUnlock(tankNumber, upgradeIndex))
					{
						SetUnlockingTank(tankNumber, upgradeIndex);
					}
					else
					{
						SetChosenUpgrade(selectedTankIndex, upgradeIndex);
					}
				}
				else
				{
					upgradeIndexes[selectedTankIndex] = upgradeIndex;
					SetUnlockingTank(tankNumber, upgradeIndex);
					SetChosenUpgrade(selectedTankIndex, upgradeIndex);
				}
			}
		}
		else
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, parent: pedestal);
		}
	}
	
	void SetUnlockingTank(int carNumber, int upgradeNumber)
	{
		// Opens the unlock popup for carNumber (1-based) and upgradeNumber: resets the page flags,
		// enables TRIAL only if HaveTankUsedTrial is true, and loads both prices from the tables
		// at [carNumber − 1][upgradeNumber]. Navigation is disabled only when the upgrade counts
		// as loaded, the same condition OnGUI needs before it draws the popup.
		unlockingTankNumber = carNumber;
		isNotEnoughGold = false;				
		isShowingScrewQuestion = false;	
		isShowingTankUsedTrial = false;
		unlockingUpgradeNumber = upgradeNumber;
	
		if(GameManager.HaveTankUsedTrial(carNumber, upgradeNumber))	
			isShowingTankUsedTrial = true;	

		unlockPriceByGold = Common.UnlockPricesGold[carNumber-1][upgradeNumber];
		unlockPriceByScrews = Common.UnlockPricesScrew[carNumber-1][upgradeNumber];
		
		isUnlockingTankLoaded = IsTextureDownloaded(upgradeNumber);
		
		if (isUnlockingTankLoaded)
		{
			DisallowClickNonMoneyButton();
		}
	}
	
	void SetChosenUpgrade (int tankIndex, int chosenUpgrade)
	{
		// Shows chosenUpgrade for the 0-based tankIndex: hides every other upgrade model, updates
		// selectedTankUpgradeNumber and the info panel, activates the chosen model, applies its
		// texture and refreshes both prices from the tables at [tankIndex][chosenUpgrade]. It
		// writes selectedTankUpgradeNumber even when tankIndex is not the selected tank.
		CarShowRoom carShowRoom = listCar[tankIndex].GetComponent<CarShowRoom>();
		Transform[] upgrades = carShowRoom.upgrades;
			
		for (int i = 0; i < upgrades.Length; i++)
		{
			if (i != chosenUpgrade)
			{
				upgrades[i].gameObject.SetActive(false);
			}
		}
				
		selectedTankUpgradeNumber = chosenUpgrade;
		UpdateCarInfo(tankIndex, chosenUpgrade);
		isUnlockingTankLoaded = IsTextureDownloaded(chosenUpgrade);	
		carShowRoom.SetActive(chosenUpgrade, true);
		if(isUnlockingTankLoaded)
		{
			//apply texture after update image
			SetTexture(upgrades[chosenUpgrade], tankIndex + 1, chosenUpgrade);		
			unlockPriceByGold = Common.UnlockPricesGold[tankIndex][chosenUpgrade];	
			unlockPriceByScrews = Common.UnlockPricesScrew[tankIndex][chosenUpgrade];	
		}
		else
		{
			Debug.LogError("isUnlockingTankLoaded: false, chosenUpgrade: " + chosenUpgrade);
		}
	}
	
	void SetTexture(Transform tankModelTransform, int tankNumber, int tankUpgrade)
	{
		// Loads the texture from Resources using two-digit tank and upgrade numbers, e.g. tank 3
		// upgrade 2 gives TankTextures/tank0302tex, and sets it on every child renderer's material
		// except those tagged KeepTex.
		Renderer[] rendererList = tankModelTransform.GetComponentsInChildren<Renderer>();
			
		Texture newTex = Resources.Load(string.Format("TankTextures/tank{0:00}{1:00}tex",tankNumber, tankUpgrade)) as Texture;
		foreach (Renderer rend in rendererList)
		{
			if (rend.tag != "KeepTex")
			{
		        rend.material.mainTexture = newTex;
			}
		}
	}
	
	bool IsTextureDownloaded(int tankUpgrade)
	{ 	
		// Returns true for every upgrade, so isUnlockingTankLoaded always ends up true.
		return true;
	}
	
	bool CanUnlock(int tankNumber, int upgradeIndex)
	{	
		// Returns true for every tank and upgrade, so OnUpgradeClick opens the unlock popup for
		// any locked, remembered upgrade.
		return true;
	}
	
	//unlock tank and select new tank
	void UnlockTankUpgrade(int tankNumber, int upgradeNumber)
	{
		// Last step of every purchase path: hides the lock, closes the popup by resetting the
		// unlocking numbers and page flags, unlocks the upgrade in GameManager, refreshes the
		// upgrade buttons and re-enables navigation.
		LockTank.SetActive(false);
				
		//update variables
		unlockingTankNumber = unlockingUpgradeNumber = -1;
		isNotEnoughGold = false;				
		isShowingScrewQuestion = false;			
		
		GameManager.UnlockWeapon(tankNumber, upgradeNumber);
		
		UpdateUnlockStatus();
		
		AllowClickNonMoneyButton(0f);
	}
	
	//scale background, control this scripts
	void ScaleScene()
	{
		// Matches the screen to 3:2, 16:10, 4:3, 16:9 or 5:4 by cross-multiplying with a 25-pixel
		// tolerance, and the first match wins; e.g. 960×640 gives 1920 − 1920 = 0 and picks 3:2.
		// Wider aspects get wider background and button scales, and a screen matching none keeps
		// the scene's scales.
		if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 25)
		{
			bgTransform.localScale = new Vector3(0.938f, bgTransform.localScale.y, bgTransform.localScale.z);
			buttonsTransform.localScale = new Vector3(0.938f, bgTransform.localScale.y, bgTransform.localScale.z);
			nextButtonTransform.localScale = new Vector3(0.096f,0.09f, 1);
			backButtonTransform.localScale = new Vector3(0.096f, 0.09f, 1);

		}
		else if (Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 25)
		{
			bgTransform.localScale = new Vector3(1, bgTransform.localScale.y, bgTransform.localScale.z);
			buttonsTransform.localScale = new Vector3(1, bgTransform.localScale.y, bgTransform.localScale.z);
			nextButtonTransform.localScale = new Vector3(0.090f, 0.09f, 1);
			backButtonTransform.localScale = new Vector3(0.090f, 0.09f, 1);

		}
		else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 25)
		{
			bgTransform.localScale = new Vector3(0.834f, bgTransform.localScale.y, bgTransform.localScale.z);
			buttonsTransform.localScale = new Vector3(0.834f, bgTransform.localScale.y, bgTransform.localScale.z);
			nextButtonTransform.localScale = new Vector3(0.108f, 0.09f, 1);
			backButtonTransform.localScale = new Vector3(0.108f, 0.09f, 1);
		}
		else if (Mathf.Abs(Screen.width * 9 - Screen.height * 16) < 25)
		{
			bgTransform.localScale = new Vector3(1.115f, bgTransform.localScale.y, bgTransform.localScale.z);
			buttonsTransform.localScale = new Vector3(1.115f, bgTransform.localScale.y, bgTransform.localScale.z);
			nextButtonTransform.localScale = new Vector3(0.0807f, 0.09f, 1);
			backButtonTransform.localScale = new Vector3(0.0807f, 0.09f, 1);
		}
		else if (Mathf.Abs(Screen.width * 4 - Screen.height * 5) < 25)
		{
			bgTransform.localScale = new Vector3(0.78f, bgTransform.localScale.y, bgTransform.localScale.z);
			buttonsTransform.localScale = new Vector3(0.78f, bgTransform.localScale.y, bgTransform.localScale.z);
			nextButtonTransform.localScale = new Vector3(0.1154f, 0.09f, 1);
			backButtonTransform.localScale = new Vector3(0.1154f, 0.09f, 1);
		}
	}
	
	//update HP, attack, handing, accel, name
	void UpdateCarInfo(int _selectedTankNumber, int _selectedTankUpgradeNumber)
	{
		// Takes a 0-based index: the name and stats use tank number index + 1, while the avatar
		// texture and scale use the index itself. The name is written in lower case into lbMoney.
		lbMoney.text = Common.GetFlexibleTankName(_selectedTankNumber + 1, _selectedTankUpgradeNumber).ToLower();
		avatarIcon.renderer.material.mainTexture = avatarTexs[_selectedTankNumber];
		avatarIcon.localScale = GetScaleAvatarSelected(_selectedTankNumber);
		TankUpgradeGUI.ShowTankStat(GameManager.UserTankStats[_selectedTankNumber + 1, _selectedTankUpgradeNumber]);
	}
	
	//scale image
	Vector3 GetScaleAvatarSelected(int _selectedTankNumber)
	{		
		// Per-tank avatar width scale for indices 0 to 4 with a fixed 0.4 height; any other index
		// gets a zero scale, which shrinks the avatar to nothing.
		switch(_selectedTankNumber)
		{
		   case 0:
		      return new Vector3(0.3689f, 0.4f, 1);
		   case 1:
		      return new Vector3(0.349f, 0.4f, 1);
		   case 2:
		      return new Vector3(0.278f, 0.4f, 1);
		   case 3:
		      return new Vector3(0.3727f, 0.4f, 1);
		   case 4:
		      return new Vector3(0.4421f, 0.4f, 1);
		   default:
		       return Vector3.zero;
		}
	}
	
	//show & hide skill description 
	void ShowSkillDescription()
	{
		// Toggles the skill description: showing it moves groupTranslate 3 units along x and
		// enables its background, and hiding puts both back. Ignored while navigation is blocked
		// or an achievement is up.
		if (!canClickNonMoneyButton || AchievementHandler.IsShowingAchievement)
		{
			return;
		}

		if (isShowingSkillDes)
		{
			groupTranslate.localPosition = new Vector3(0, 0, 0);
			skillDesBG.SetActive(false);		
			isShowingSkillDes = false;
		}
		else
		{
			groupTranslate.localPosition = new Vector3(3, 0, 0);
			skillDesBG.SetActive(true);
			isShowingSkillDes = true;
		}
	}
	
	void OnPurchaseSuccessful()
	{
		// Closes the processing window and the shop; navigation comes back only if no unlock popup
		// is pending, so a purchase started from the popup lands back on it.
		isProcessingTransaction = false;
		isShopping = false;				
		isShowingScrewQuestion = false;		
			
		if(unlockingUpgradeNumber < 0)
			AllowClickNonMoneyButton(0);	
	}
	
	void OnPurchaseFailed()
	{
		isProcessingTransaction = false;			
		isShopping = false;				
		isShowingScrewQuestion = false;	
			
		if(unlockingUpgradeNumber < 0)
			AllowClickNonMoneyButton(0);
	}
	
	void OnPurchaseFailed(string _errorString)
	{
		// Same as the overload without a message, and it also opens DrawPurchaseError with the
		// given text.
		Debug.Log("OnPurchaseFailed: " + _errorString);
		isProcessingTransaction = false;			
		isShopping = false;				
		isShowingScrewQuestion = false;		
		isShowingErrorTransaction = true;
		
		errorString = _errorString;
			
		if(unlockingUpgradeNumber < 0)
			AllowClickNonMoneyButton(0);
	}
	
	void StartCountingTimeout()
	{
		// Restarts the 300 s purchase timeout and clears isTimedOut; Update decrements it by game
		// time while counting.
		timeOutRemain = 300f;
		activeTimePassed = realTimePassed;
		isCoutingTimeout = true;
		isTimedOut = false;
	}
	
	public static void UpdateTransactionPhase(int _transactionPhase)
	{
		// With no showroom instance the call does nothing.
		if(staticScript!=null)
			staticScript.transactionPhase = _transactionPhase;
	}
	
	#region open webview		
	void OpenWebView()
	{
		// Marks the web view open, which makes OnGUI draw only the unpause button. It then shows
		// the offer page, saves and mutes the background music volume and pauses the game;
		// OnWebViewClosed undoes these steps.
		isWebviewOpen = true;

		WebView.ShowTapjoyWebview("http://tapjoy.com");

		volumeBeforeWebOpen = SoundManager.bgmVolume;
		SoundManager.bgmVolume = 0;
		SoundManager.UpdateVolume();
		GameManager.RegisterCatalogClickEvent();
		GameManager.PauseGame();
	}
	
	public static void OnWebViewClosed()
	{
		Debug.Log("OnWebViewClosed showroom");

		// Static callback that needs the showroom instance; it restores the saved volume, unpauses
		// and reloads the scene, which rebuilds all showroom state.
		SoundManager.bgmVolume = staticScript.volumeBeforeWebOpen;
		SoundManager.UpdateVolume();
		GameManager.UnPauseGame();
		if(staticScript.isWebviewOpen)
			staticScript.isWebviewOpen = false;
		GameManager.ReloadScene();
	}
	#endregion
	
	private void LoadMapScene()
	{		
		// play single game
		int selectedDifficulty = GameManager.Difficulty;
		// Marks the selected tank's trial as used, then starts play: a death map uses mode 12, and
		// otherwise CurrentMapIndex picks the mode. During an event, index 0 is replaced by a
		// random index from 1 to 6; outside events, 0 means Grand Prix with the chosen tank.
		int indexMap = GameManager.CurrentMapIndex;		
		
		if(InGameTutorialManager.staticScript != null)
			InGameTutorialManager.IsInGameTutorial = false;
				
		GameManager.UsedTrialWeapon(selectedTankIndex + 1, selectedTankUpgradeNumber);
		
		if(GameManager.IsDeathMap){
			GameManager.StartNormalMode(12, selectedDifficulty);
		}
		else
		{
			// Event Custom random map
			if(indexMap == 0 && EventManager.IsPlayingInEvent){
				
					List<int> mapIndexList = new List<int>();
					mapIndexList.Add(1);
					mapIndexList.Add(2);
					mapIndexList.Add(3);
					mapIndexList.Add(4);
					mapIndexList.Add(5);
					mapIndexList.Add(6);
					
					// Random.Range with int bounds excludes the maximum, so ranIdx is 0 to 5 and
					// the map index is 1 to 6.
					int ranIdx = UnityEngine.Random.Range(0, mapIndexList.Count);
					indexMap = mapIndexList[ranIdx];
				}
				
				switch(indexMap)
				{
				case 0: //GrandPrix
					GameManager.StartGrandPrix((selectedTankIndex + 1), selectedTankUpgradeNumber, selectedDifficulty);
					break;
					
				case 3:
					GameManager.StartNormalMode(4, selectedDifficulty);
					break;
					
				case 2:
					GameManager.StartNormalMode(5, selectedDifficulty);
					break;
					
				case 1:
					GameManager.StartNormalMode(9, selectedDifficulty);
					break;
					
				case 4:
					GameManager.StartNormalMode(7, selectedDifficulty);
					break;
					
				case 5:
					GameManager.StartNormalMode(6, selectedDifficulty);
					break;
					
				case 6:
					GameManager.StartNormalMode(8, selectedDifficulty);
					break;
					
				// custom
				case 7:
					// Indices 7, 8 and 9 all start the same mode.
					GameManager.StartNormalMode(17, selectedDifficulty);
					break;
				case 8:
					GameManager.StartNormalMode(17, selectedDifficulty);
					break;
				case 9:
					GameManager.StartNormalMode(17, selectedDifficulty);
					break;
				default:
						// An unknown index only plays the bad sound and starts nothing.
						SoundManager.PlayClipEnum(SoundClipEnum.bad);
					break;
			}
		}
	}
	
	void ClickedPhoneBackButton()
	{			
		// Back closes the shop if it is open, and otherwise leaves the showroom through
		// BackMainMenu with its usual guards.
		if (isShopping)
			ClickCancelShopping();
		else
			BackMainMenu();
	}
}
