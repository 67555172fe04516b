/*
 * Shows an event board screen with Unity's immediate-mode GUI, scaling a 920x640 design layout
 * into the largest centered rect of that aspect ratio. Start builds the layout rects, the atlas
 * texture coordinates and the styles, then starts one coroutine per slot to download banner
 * atlases from asset bundles. OnGUI draws the side backgrounds and a window whose DrawEvents
 * callback reads the current event from EventManager to render the banner, tabs, progress bar,
 * rewards and collect buttons, and passes clicks back to EventManager. While the ranking table is
 * open, nothing is drawn until RankingTableGUI raises its close event.
 */
using UnityEngine;
using System.Collections;

public class EventBoardPresentation : MonoBehaviour {	
	/// <summary>
	/// Scale from design pixels to screen pixels. InitRects sets it to parentRect.width/920, for
	/// example 1552.5/920 = 1.6875 on a 1920x1080 screen. Font sizes read it, so InitStyles must
	/// run after InitRects.
	/// </summary>
	float unit = 1.0f;
	
	// Event banners
	// atlasTex1: 1024x1024
	public Texture[] bannerAtlasTexes = new Texture[10];
	
	
	// ---- StyleTypes -----
	GUIStyle eventLabelStyle;
	GUIStyle eventTabStyle;
	GUIStyle eventActiveTabStyle;
	GUIStyle timerStyle;
	GUIStyle descriptionStyle;
	
	GUIStyle goalLabelStyle;
	GUIStyle goalLevelLabelStyle;
	GUIStyle goalLevelSmallLabelStyle;
	GUIStyle rewardValueStyle;
	
	GUIStyle noBGButtonStyle;
	GUIStyle buttonTextStyle;
	GUIStyle buttonMiddleTextStyle;
	
	// ---- Rects -----
	Rect parentRect;
	
	Rect rightOutsideBGRect;
	Rect leftOutsideBGRect;
	Rect innerBGRect;
	
	// header (EVENTS)
	Rect headerBGRect;
	Rect eventLabelRect;
	Rect[] eventTabsRect;
	
	Rect bannerRect;
	Rect timerRect;
	Rect descriptionRect;
	
	Rect goalLabelRect;
	Rect progressBGRect;
	Rect progressInnerRect;
	/// <summary>
	/// DrawEvents indexes these four-entry arrays by goal and reward index, so it relies on an
	/// event having at most four goals and four rewards.
	/// </summary>
	Rect[] progressLabelRects;
	
	Rect[] progressRewardRects;
	Rect[] progressRewardIconRects;
	Rect[] progressRewardTextRects;
	
	Rect[] collectButtonRects;
	
	Rect medalRect;
	
	Rect backButtonRect;
	Rect enterButtonRect;
	
	Rect rankingButtonRect;
	
	Rect[] eventNameRects;
	
	// ---- Coors -----
	Rect innerBGAtlasCoor;
	Rect headerBGAtlasCoor;
	Rect inactiveEventAtlasCoor;
	Rect activeEventAtlasCoor;
	Rect progressBGAtlasCoor;
	Rect progressInnerAtlasCoor;
	Rect rewardIconBGAtlasCoor;
	
	Rect collectButtonInactiveAtlasCoor;
	Rect collectButtonActiveAtlasCoor;
	Rect collectButtonHighlightAtlasCoor;
	Rect collectedAtlasCoor;
	
	Rect goldLittleAtlasCoor;
	Rect goldManyAtlasCoor;
	Rect screwAtlasCoor;
	Rect tankRewardAtlasCoor;
	
	Rect medalAtlasCoor;	
	
	Rect rightOutsideBGAtlasCoor;
	Rect leftOutsideBGAtlasCoor;
	
	/// <summary>
	/// Built by InitBannerAtlasCoors after the first successful banner download rather than in
	/// Start.
	/// </summary>
	Rect[] bannerAtlasCoors;	// 6
	Rect[] eventNameAtlasCoors; // 13
	
	/// <summary>
	/// These textures are never assigned in this class; as public fields they are set from outside,
	/// and DrawEvents uses all three every frame.
	/// </summary>
	public Texture atlasTex1;
	public Texture buttonTex;
	public Texture buttonWideTex;
	
	/// <summary>
	/// Awake runs before Start, so the current profile is loaded before the layout is built and the
	/// downloads begin.
	/// </summary>
	void Awake() {
		PlayerData.LoadProfile(PlayerData.GetCurrentProfile());	
	}
	
	void Start() {
		// InitRects comes first because it sets unit, which InitStyles uses to scale every font
		// size.
		InitRects();
		InitAtlasCoors();
		InitStyles();
		
		// One coroutine per array slot, all running at once. Each fills only its own index, so
		// they can finish in any order.
		for(int i=0; i<bannerAtlasTexes.Length; i++) {
			StartCoroutine(LoadEventBanner(i));	
		}
	}
	
	/// <summary>
	/// Builds a platform-specific bundle URL from Common.tankTexURL. For example, batch 2 on
	/// Android requests the root plus "android" plus "banner2.unity3d". On error it only logs, and
	/// the slot stays null, so DrawEvents skips banners from that batch.
	/// </summary>
	IEnumerator LoadEventBanner(int batchNumber) {
		string urlRoot = Common.tankTexURL;
		string tankTexURL;
	
		switch (Application.platform) {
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
			tankTexURL = urlRoot + "wp";
			break;
		
		default:
			tankTexURL = urlRoot;
			break;
		}

		// With a fixed version of 1, a bundle already cached at that version is served from the
		// cache instead of being downloaded again.
		WWW eventBannerWWW = WWW.LoadFromCacheOrDownload(tankTexURL + "banner" + batchNumber + ".unity3d", 1);
		yield return eventBannerWWW;
		
		if(!string.IsNullOrEmpty(eventBannerWWW.error)) {
			Debug.LogError("Can't load banner from " + eventBannerWWW.url + " " + eventBannerWWW.error);		
		} else {
			 bannerAtlasTexes[batchNumber] = eventBannerWWW.assetBundle.mainAsset as Texture;
			// Unload(false) releases the bundle itself but keeps the loaded texture alive, so the
			// reference just stored stays valid.
			eventBannerWWW.assetBundle.Unload(false);
			// The banner and name coordinates are built when the first batch arrives. Until then
			// bannerAtlasCoors and eventNameAtlasCoors are null.
			if(bannerAtlasCoors == null)
				InitBannerAtlasCoors();
		}
	}
	
	/// <summary>
	/// Most styles are copied with new GUIStyle, so changing sizes, colors or alignment leaves the
	/// shared skin untouched. Font sizes are design sizes times unit, for example 30 x 1.6875
	/// floored to 50.
	/// </summary>
	void InitStyles() {
		eventLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		eventLabelStyle.fontSize = Mathf.FloorToInt(30*unit);
		eventLabelStyle.alignment = TextAnchor.MiddleCenter;
		
		eventTabStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		eventTabStyle.fontSize = Mathf.FloorToInt(24*unit);
		eventTabStyle.alignment = TextAnchor.MiddleCenter;
		
		eventActiveTabStyle = new GUIStyle(eventTabStyle);
		eventActiveTabStyle.normal.textColor = Color.black;
		
		timerStyle = new GUIStyle(eventTabStyle);
		
		descriptionStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto_Light"));
		descriptionStyle.fontSize = Mathf.FloorToInt(20*unit);
		descriptionStyle.wordWrap = true;
		descriptionStyle.alignment = TextAnchor.UpperLeft;
		descriptionStyle.normal.textColor = Color.white;
		
		goalLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
		goalLabelStyle.fontSize = Mathf.FloorToInt(24*unit);
		goalLabelStyle.normal.textColor = new Color(1,0.7058824f,0,1);
		goalLabelStyle.alignment = TextAnchor.MiddleLeft;
		
		goalLevelLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto_Light"));
		goalLevelLabelStyle.fontSize = Mathf.FloorToInt(24*unit);
		goalLevelLabelStyle.normal.textColor = new Color(1,0.7058824f,0,1);
		goalLevelLabelStyle.alignment = TextAnchor.MiddleRight;
		goalLevelLabelStyle.fontStyle = FontStyle.Bold;
		
		goalLevelSmallLabelStyle = new GUIStyle(goalLevelLabelStyle);
		// Two pixels smaller than the already scaled size, for example 40 - 2 = 38 at unit 1.6875.
		// It marks goals that are not the next level.
		goalLevelSmallLabelStyle.fontSize -= 2;
		goalLevelSmallLabelStyle.normal.textColor = Color.white;
		goalLevelSmallLabelStyle.fontStyle = FontStyle.Normal;
		
		rewardValueStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		rewardValueStyle.fontSize = Mathf.FloorToInt(24*unit);
		rewardValueStyle.alignment = TextAnchor.MiddleCenter;
		rewardValueStyle.wordWrap = false;
		
		// Not copied: this is the skin's own instance, used for invisible click areas over drawn
		// textures.
		noBGButtonStyle = GameManager.Skin.GetStyle("NoBG");
		
		buttonTextStyle = new GUIStyle(GameManager.Skin.button);
		// Backgrounds are cleared because DrawEvents draws the button textures itself with
		// GUI.DrawTexture and lays this text-only style over them.
		buttonTextStyle.normal.background = null;
		buttonTextStyle.hover.background = null;
		buttonTextStyle.active.background = null;
		buttonTextStyle.alignment = TextAnchor.MiddleLeft;
		buttonTextStyle.normal.textColor = Color.white;
		
		buttonMiddleTextStyle = new GUIStyle(buttonTextStyle);
		buttonMiddleTextStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	/// <summary>
	/// Fits the 920:640 ratio (about 1.4375). On 1920x1080 the aspect is 1.778, so height wins: the
	/// parent is 1552.5x1080 at x = 183.75, y = 0.
	/// </summary>
	void InitRects() {
		// ParentRect
		float containerAspect = Screen.width*1.0f/Screen.height;
		
		if(containerAspect > 920.0f/640)
		{
			parentRect.height = Screen.height;
			parentRect.width = parentRect.height* 920.0f/640;
		} else {
			parentRect.width = Screen.width;
			parentRect.height = parentRect.width*640/920;
		}
		
		parentRect.x = (Screen.width - parentRect.width)/2;
		parentRect.y = (Screen.height - parentRect.height)/2;
		
		float width = 920;
		float height =640;
		
		unit = parentRect.width/920;
		
		// Outside BGs
		rightOutsideBGRect.height = Screen.height;
		// The side backgrounds use screen coordinates and span the full screen height, because
		// OnGUI draws them outside the window. At 1080 high each is 1080 x 130/640 = 219.375 wide.
		rightOutsideBGRect.width = rightOutsideBGRect.height*130/640;
		rightOutsideBGRect.x = Screen.width - rightOutsideBGRect.width;
		rightOutsideBGRect.y = 0;
		
		// Rect is a struct, so this copies the right rect and only x changes.
		leftOutsideBGRect = rightOutsideBGRect;
		leftOutsideBGRect.x = 0;
		
		// Header BG
		headerBGRect.x = 0;
		// From here on, rects are in window-local coordinates, since DrawEvents runs inside
		// GUI.Window with parentRect as its frame.
		headerBGRect.y = 0;
		headerBGRect.width = 920*unit;
		headerBGRect.height = 40*unit;
		
		// Inner BG
		innerBGRect.x = 0;
		innerBGRect.y = 191*unit;
		innerBGRect.width = 920*unit;
		innerBGRect.height = 450*unit;
		
		// EVENTS text
		eventLabelRect.x = 0;
		eventLabelRect.y = 0;
		eventLabelRect.width = 150*unit;
		eventLabelRect.height = 40*unit;
		
		// Event Tabs
		eventTabsRect = new Rect[4];
		// Tabs step 145 design units but are 147 wide, so neighbours overlap by 2.
		eventTabsRect[0] = new Rect(263*unit,1*unit,147*unit,39*unit);
		eventTabsRect[1] = new Rect(408*unit,1*unit,147*unit,39*unit);
		eventTabsRect[2] = new Rect(553*unit,1*unit,147*unit,39*unit);
		eventTabsRect[3]= new Rect(698*unit,1*unit,147*unit,39*unit);
		
		// banner rect
		bannerRect.x = 0;
		bannerRect.y = 41*unit;
		bannerRect.width = 920*unit;
		bannerRect.height = 150*unit;
		
		// timer
		timerRect.x = 720*unit;
		timerRect.y = 1*unit;
		timerRect.width = 147*unit;
		timerRect.height = 39*unit;
		
		// text description
		descriptionRect.x = (14)*unit;
		descriptionRect.y = 210*unit;
		descriptionRect.width = 881*unit;
		descriptionRect.height = 72*unit;
		
		// goal label rect
		goalLabelRect.x = (14)*unit;
		goalLabelRect.y = 278*unit;
		goalLabelRect.width = 881*unit;
		goalLabelRect.height = 27*unit;
		
		// progress bar
		progressBGRect.x = 91*unit;
		progressBGRect.y = 336*unit;
		progressBGRect.width = 683*unit;
		progressBGRect.height = 4*unit;
		
		// A copy of the bar's background rect. DrawEvents only rewrites its width each frame to
		// show progress.
		progressInnerRect = progressBGRect;
		
		progressLabelRects = new Rect[4];
		progressRewardRects = new Rect[4];
		progressRewardIconRects = new Rect[4];
		progressRewardTextRects = new Rect[4];
		
		collectButtonRects = new Rect[4];
		
		for(int i=0; i<progressLabelRects.Length; i++)
		{
			progressLabelRects[i].width = 100 * unit;
			// Each label's right edge sits at a quarter point of the bar. For i = 0: 91 + 683/4 -
			// 100 = 161.75 design units.
			progressLabelRects[i].x = progressBGRect.x + progressBGRect.width/4*(i+1) - progressLabelRects[i].width;
			progressLabelRects[i].y = 304*unit;
			progressLabelRects[i].height = 33*unit;
			
			progressRewardRects[i].width = 124*unit;
			// Right-aligns the 124-wide reward box with its label. For i = 0: 161.75 + 100 - 124 =
			// 137.75.
			progressRewardRects[i].x = progressLabelRects[i].x + progressLabelRects[i].width - progressRewardRects[i].width;
			progressRewardRects[i].y = 336*unit;
			progressRewardRects[i].height = 136*unit;
			
			progressRewardIconRects[i].width = 58*unit;
			// This x is relative to the reward box, because DrawEvents draws the icon inside a
			// group opened on that box: (124 - 58)/2 = 33.
			progressRewardIconRects[i].x = (progressRewardRects[i].width - progressRewardIconRects[i].width)/2;
			progressRewardIconRects[i].y = 26*unit;
			progressRewardIconRects[i].height = 64*unit;
			
			progressRewardTextRects[i].x = 14*unit;
			progressRewardTextRects[i].width = 78*unit;
			progressRewardTextRects[i].y = 106*unit;
			progressRewardTextRects[i].height = 25*unit;
			
			collectButtonRects[i].x = progressRewardRects[i].x - 5*unit;
			collectButtonRects[i].y = 480*unit;
			collectButtonRects[i].width = 115*unit;
			collectButtonRects[i].height = 44*unit;
		}
		
		// Medal Banner Rect
		medalRect.width= 50*unit;
		// Places the medal just past the bar's end with a gap of 10% of its own width: 91 + 683 +
		// 5 = 779 design units.
		medalRect.x = progressBGRect.x + progressBGRect.width + medalRect.width*0.1f;
		medalRect.height = 82*unit;
		// Centers the medal vertically on the bar: 336 + 2 - 41 = 297.
		medalRect.y = progressBGRect.y + progressBGRect.height/2 - medalRect.height/2;
		
		// Back Button Rect
		backButtonRect.x = 71*unit;
		backButtonRect.y = 570*unit;
		backButtonRect.width = 194*unit;
		backButtonRect.height = 54*unit;
		
		// Enter Button Rect
		enterButtonRect = backButtonRect;
		enterButtonRect.x = 656*unit;
		
		// Rankings Button Rect
		rankingButtonRect.x = 297*unit;
		rankingButtonRect.y = 554*unit;
		rankingButtonRect.width = 326*unit;
		rankingButtonRect.height = 70*unit;

		// eventNameRects
		eventNameRects = new Rect[13];
		eventNameRects[0 ] = new Rect(68*unit,64*unit,366*unit,61*unit);
		eventNameRects[1 ] = new Rect(444*unit,154*unit,307*unit,25*unit);
		eventNameRects[2 ] = new Rect(415*unit,154*unit,366*unit,25*unit);
		eventNameRects[3 ] = new Rect(416*unit,154*unit,364*unit,25*unit);
		eventNameRects[4 ] = new Rect(575*unit,48*unit,285*unit,70*unit);
		eventNameRects[5 ] = new Rect(463*unit,102*unit,309*unit,25*unit);
		eventNameRects[6 ] = new Rect(463*unit,102*unit,411*unit,25*unit);
		eventNameRects[7 ] = new Rect(79*unit,130*unit,328*unit,41*unit);
		eventNameRects[8 ] = new Rect(79*unit,65*unit,204*unit,125*unit);
		eventNameRects[9 ] = new Rect(79*unit,65*unit,204*unit,125*unit);
		eventNameRects[10] = new Rect(57*unit,133*unit,393*unit,36*unit);
		eventNameRects[11] = new Rect(15*unit,150*unit,370*unit,33*unit);
		eventNameRects[12] = new Rect(222*unit,86*unit,211*unit,82*unit);

	}
	
	/// <summary>
	/// Each rect is given in pixels of a 1024x1024 atlas and passed with that size to
	/// Utility.GetTexCoor. Its result is used as the texture-coordinate argument of
	/// GUI.DrawTextureWithTexCoords.
	/// </summary>
	void InitAtlasCoors() {
		// InnerBG
		float atlasWidth = 1024;
		float atlasHeight = 1024;
		
		innerBGAtlasCoor = Utility.GetTexCoor(new Rect(  0, 574,920,450), atlasWidth, atlasHeight);
		
		// Header BG
		headerBGAtlasCoor = Utility.GetTexCoor(new Rect(  0, 533,920,40), atlasWidth, atlasHeight);
		
		// Events Tabs
		inactiveEventAtlasCoor = Utility.GetTexCoor(new Rect(511,287,147,39), atlasWidth, atlasHeight);
		activeEventAtlasCoor = Utility.GetTexCoor(new Rect(660,287,147,39), atlasWidth, atlasHeight);
	
		// Progress Bar
		progressBGAtlasCoor = Utility.GetTexCoor(new Rect(  0, 524,760,4), atlasWidth, atlasHeight);
		progressInnerAtlasCoor = Utility.GetTexCoor(new Rect(  0, 516,760,4), atlasWidth, atlasHeight);
		
		// ProgressRewardBGs
		rewardIconBGAtlasCoor = Utility.GetTexCoor(new Rect(867, 373,124,136), atlasWidth, atlasHeight);
		
		// Collect buttons
		collectButtonInactiveAtlasCoor = Utility.GetTexCoor(new Rect(515, 465,115,44), atlasWidth, atlasHeight);
		collectButtonActiveAtlasCoor = Utility.GetTexCoor(new Rect(632, 465,115,44), atlasWidth, atlasHeight);
		collectButtonHighlightAtlasCoor = Utility.GetTexCoor(new Rect(749, 465,115,44), atlasWidth, atlasHeight);
		collectedAtlasCoor = Utility.GetTexCoor(new Rect(815, 285,115,44), atlasWidth, atlasHeight);
		
		// Rewards
		goldLittleAtlasCoor = Utility.GetTexCoor(new Rect(689,398,58,64), atlasWidth, atlasHeight);
		goldManyAtlasCoor = Utility.GetTexCoor(new Rect(515,398,79,64), atlasWidth, atlasHeight);
		screwAtlasCoor = Utility.GetTexCoor(new Rect(599,399,86,63), atlasWidth, atlasHeight);
		tankRewardAtlasCoor = Utility.GetTexCoor(new Rect(751,398,99,64), atlasWidth, atlasHeight);
		
		// Medal
		medalAtlasCoor = Utility.GetTexCoor(new Rect(925,533,89,136), atlasWidth, atlasHeight);
		
		// Outside BGs
		rightOutsideBGAtlasCoor = Utility.GetTexCoor(new Rect(894,384,130,640), atlasWidth, atlasHeight);
		leftOutsideBGAtlasCoor = Utility.GetTexCoor(new Rect(762,384,130,640), atlasWidth, atlasHeight);
	}
	
	/// <summary>
	/// Six 920x150 banner strips are stacked at y = 0, 150, ..., 750, which matches the modulo 6 in
	/// GetBannerBatchNumber. The same coordinates serve every batch, so each banner atlas must
	/// share this layout.
	/// </summary>
	void InitBannerAtlasCoors() {
		// Event banners
		float atlasWidth = 1024;
		float atlasHeight = 1024;
		
		bannerAtlasCoors = new Rect[6];
		for(int i=0; i<bannerAtlasCoors.Length; i++)
		{
			bannerAtlasCoors[i] = Utility.GetTexCoor(new Rect(  0, (i* 150),920,150), atlasWidth, atlasHeight);
		}
		
		eventNameAtlasCoors = new Rect[13];
		eventNameAtlasCoors[0 ] = Utility.GetTexCoor(new Rect(  0,900,366,61), atlasWidth, atlasHeight);
		eventNameAtlasCoors[1 ] = Utility.GetTexCoor(new Rect(  0,961,307,19), atlasWidth, atlasHeight);
		eventNameAtlasCoors[2 ] = Utility.GetTexCoor(new Rect(  0,980,366,18), atlasWidth, atlasHeight);
		eventNameAtlasCoors[3 ] = Utility.GetTexCoor(new Rect(  0,998,363,19), atlasWidth, atlasHeight);
		eventNameAtlasCoors[4 ] = Utility.GetTexCoor(new Rect(366,900,285,70), atlasWidth, atlasHeight);
		eventNameAtlasCoors[5 ] = Utility.GetTexCoor(new Rect(366,970,313,23), atlasWidth, atlasHeight);
		eventNameAtlasCoors[6 ] = Utility.GetTexCoor(new Rect(366,994,415,23), atlasWidth, atlasHeight);
		eventNameAtlasCoors[7 ] = Utility.GetTexCoor(new Rect(  0,786,328,41), atlasWidth, atlasHeight);
		eventNameAtlasCoors[8 ] = Utility.GetTexCoor(new Rect(  0,828,204,125), atlasWidth, atlasHeight);
		eventNameAtlasCoors[9 ] = Utility.GetTexCoor(new Rect(206,828,201,89), atlasWidth, atlasHeight);
		eventNameAtlasCoors[10] = Utility.GetTexCoor(new Rect(  0,954,393,36), atlasWidth, atlasHeight);
		eventNameAtlasCoors[11] = Utility.GetTexCoor(new Rect(  0,991,370,33), atlasWidth, atlasHeight);
		eventNameAtlasCoors[12] = Utility.GetTexCoor(new Rect(395,935,212,84), atlasWidth, atlasHeight);
	}
	
	/// <summary>
	/// Set when the ranking table opens and cleared by OnRankingTableClose. While true, OnGUI draws
	/// nothing.
	/// </summary>
	bool isShowingLeaderboard = false;
	
	void OnEnable() {
		// The handler is attached to a static event through the class name. Removing it in
		// OnDisable keeps the event from calling into a disabled board.
		RankingTableGUI.OnRankingTableClose += OnRankingTableClose;	
	}
	
	void OnDisable() {
		RankingTableGUI.OnRankingTableClose -= OnRankingTableClose;	
	}
	
	void OnRankingTableClose() {
		isShowingLeaderboard = false;
	}
	
	void Update() {
		
	}
	
	/// <summary>
	/// The early return hides the side backgrounds too. Those two draws wait until the second
	/// banner atlas has loaded.
	/// </summary>
	void OnGUI() {
		if(isShowingLeaderboard)
			return;
		
		// Outside BGs
		if(bannerAtlasTexes[1] != null)
		{
			GUI.DrawTextureWithTexCoords(rightOutsideBGRect,bannerAtlasTexes[1],rightOutsideBGAtlasCoor);
			GUI.DrawTextureWithTexCoords(leftOutsideBGRect,bannerAtlasTexes[1],leftOutsideBGAtlasCoor);
		}
				
		// GUI.Window returns the window's rect after this pass, and it is stored back into
		// parentRect.
		parentRect	= GUI.Window(0, parentRect, DrawEvents, string.Empty, GameManager.Skin.GetStyle("NoBG"));	
	}
	
	/// <summary>
	/// Splits a global banner ID into an atlas index and a strip index. ID 14 gives batch 2 and
	/// strip 2. With C# truncating division, -1 gives batch 0 and strip -1, which DrawEvents then
	/// skips.
	/// </summary>
	int GetBannerBatchNumber(ref int bannerID) {
		int batchNumber = bannerID/6;
		bannerID = bannerID%6;
		return batchNumber;
	}
	
	/// <summary>
	/// Called by GUI.Window for each GUI event. Draw order sets layering, so backgrounds come first
	/// and buttons last.
	/// </summary>
	void DrawEvents(int windowID) {
		// Inner BG	
		GUI.DrawTextureWithTexCoords(innerBGRect,atlasTex1,innerBGAtlasCoor);
		
		// Header BG
		GUI.DrawTextureWithTexCoords(headerBGRect,atlasTex1,headerBGAtlasCoor);

		// Events text
		GUI.Label(eventLabelRect, "EVENTS", eventLabelStyle);
		
		// Event banner
		int bannerID = Common.eventBannerIDs[Mathf.Max(EventManager.CurrentEvent.eventNumber, 0)];  
		// Mathf.Max clamps a negative event number to 0 before it indexes Common.eventBannerIDs.
		int batchNumber = GetBannerBatchNumber(ref bannerID);
		Texture bannerTex = bannerAtlasTexes[batchNumber];
		
		// A non-null texture implies bannerAtlasCoors exists, because the coroutine builds the
		// coordinates in the same step that stores the first texture.
		if(bannerID >= 0 && bannerTex != null)	
			GUI.DrawTextureWithTexCoords(bannerRect,bannerTex,bannerAtlasCoors[bannerID]);

		// Event Name
		int eventNameImageID = Common.eventTextImageIDs[Mathf.Max(EventManager.CurrentEvent.eventNumber, 0)];	
		// The name image is sampled from the same banner texture as the banner, using its own ID,
		// and is skipped when that ID is negative.
		if(eventNameImageID >= 0 && bannerTex != null)
			GUI.DrawTextureWithTexCoords(eventNameRects[eventNameImageID],bannerTex,eventNameAtlasCoors[eventNameImageID]);
		
		// Event Tabs
		for(int i=0; i<Mathf.Min(eventTabsRect.Length, EventManager.CurrentEventList.Count); i++)
		{
			// The active tab gets no button, so only other tabs are clickable. Setting
			// CurrentEventIndex changes what CurrentEvent returns on later draws.
			if(i == EventManager.CurrentEventIndex) {
				GUI.DrawTextureWithTexCoords(eventTabsRect[i],atlasTex1,activeEventAtlasCoor);
				GUI.Label(eventTabsRect[i],"Event " + (i+1),eventActiveTabStyle);
			} else {
				GUI.DrawTextureWithTexCoords(eventTabsRect[i],atlasTex1,inactiveEventAtlasCoor);				
				GUI.Label(eventTabsRect[i],"Event " + (i+1),eventTabStyle);
				
				if(GUI.Button(eventTabsRect[i],string.Empty,noBGButtonStyle)) {
					EventManager.CurrentEventIndex = i;
				}
			}
		}
		
		// Timer
		GUI.Label(timerRect,EventManager.CurrentEvent.GetEventCountdownString(),timerStyle);
		
		// Description
		GUI.Label(descriptionRect,EventManager.CurrentEvent.eventDescription,descriptionStyle);
		
		// Goal Label
		GUI.Label(goalLabelRect,EventManager.CurrentEvent.GetEventProgressLabel(),goalLabelStyle);
		
		// progress bar
		GUI.DrawTextureWithTexCoords(progressBGRect,atlasTex1,progressBGAtlasCoor);		
		// ProgressPercent is read as 0–100. At 50, the fill is 683 x 50/100 = 341.5 design units
		// wide.
		progressInnerRect.width = progressBGRect.width*EventManager.CurrentEvent.ProgressPercent()/100;
		// The fourth argument is alphaBlend, so the fill is drawn with alpha blending off.
		GUI.DrawTextureWithTexCoords(progressInnerRect,atlasTex1,progressInnerAtlasCoor,false);		
		
		int nextProgressLevel = EventManager.CurrentEvent.NextProgressLevel();
		
		bool isGold = false;
		for(int i=0; i<EventManager.CurrentEvent.goals.Length; i++)
		{
			// Only the goal at NextProgressLevel gets the larger bold style.
			if(i != nextProgressLevel)
				GUI.Label(progressLabelRects[i],
				          EventManager.CurrentEvent.goals[i].ToString(),
				          goalLevelSmallLabelStyle);
			else
				GUI.Label(progressLabelRects[i],
				          EventManager.CurrentEvent.goals[i].ToString(),
				          goalLevelLabelStyle);
			
			GUI.DrawTextureWithTexCoords(progressRewardRects[i],atlasTex1,rewardIconBGAtlasCoor);
			// Inside the group, icon and text rects are relative to this reward box. Every path
			// reaches the EndGroup below, keeping Begin and End paired.
			GUI.BeginGroup(progressRewardRects[i]); 
			switch(EventManager.CurrentEvent.progressRewardTypes[i])
			{
			case RewardEnum.GOLD:
				// isGold persists across the loop, so the first gold reward shows the small-coin
				// icon and every later gold reward shows the pile icon.
				if(!isGold) {
					// Width follows the atlas region's width-to-height ratio at the fixed 64-unit
					// height, and is then recentered in the 124-wide box.
					progressRewardIconRects[i].width = progressRewardIconRects[i].height*goldLittleAtlasCoor.width/goldLittleAtlasCoor.height;
					progressRewardIconRects[i].x = (progressRewardRects[i].width - progressRewardIconRects[i].width)/2;					
					GUI.DrawTextureWithTexCoords(progressRewardIconRects[i],atlasTex1,goldLittleAtlasCoor);
				} else {
					progressRewardIconRects[i].width = progressRewardIconRects[i].height*goldManyAtlasCoor.width/goldManyAtlasCoor.height;					
					progressRewardIconRects[i].x = (progressRewardRects[i].width - progressRewardIconRects[i].width)/2;					
					GUI.DrawTextureWithTexCoords(progressRewardIconRects[i],atlasTex1,goldManyAtlasCoor);
				}
				isGold = true;
				GUI.Label(progressRewardTextRects[i],EventManager.CurrentEvent.progressRewardValues[i].ToString(),rewardValueStyle);
				break;
			case RewardEnum.SCREW:
				progressRewardIconRects[i].width = progressRewardIconRects[i].height*screwAtlasCoor.width/screwAtlasCoor.height;
				progressRewardIconRects[i].x = (progressRewardRects[i].width - progressRewardIconRects[i].width)/2;
				GUI.DrawTextureWithTexCoords(progressRewardIconRects[i],atlasTex1,screwAtlasCoor);
				GUI.Label(progressRewardTextRects[i],EventManager.CurrentEvent.progressRewardValues[i].ToString(),rewardValueStyle);
				break;
			case RewardEnum.TANK:
				progressRewardIconRects[i].width = progressRewardIconRects[i].height*tankRewardAtlasCoor.width/tankRewardAtlasCoor.height;
				progressRewardIconRects[i].x = (progressRewardRects[i].width - progressRewardIconRects[i].width)/2;
				GUI.DrawTextureWithTexCoords(progressRewardIconRects[i],atlasTex1,tankRewardAtlasCoor);
				// A tank reward is labelled with its value and the event's time multiplier. For
				// example, 3 and 2 give "T3x2".
				GUI.Label(progressRewardTextRects[i],"T" + EventManager.CurrentEvent.progressRewardValues[i] + "x" + EventManager.CurrentEvent.timeMultiplier,rewardValueStyle);
				break;
			default:
				break;
			}
			GUI.EndGroup();
		}
		
		// collect buttons
		for(int i=0; i<EventManager.CurrentEvent.progressRewardValues.Length; i++)
		{
			// Checked in order: claimed, then collectable (the only state with a click area), then
			// inactive. The loop length comes from progressRewardValues but indexes the four-entry
			// collectButtonRects.
			if(EventManager.CurrentEvent.ClaimedBonuses[i])
				GUI.DrawTextureWithTexCoords(collectButtonRects[i],atlasTex1,collectedAtlasCoor);				
			else if(EventManager.CurrentEvent.CouldBeCollected(i))
			{
				GUI.DrawTextureWithTexCoords(collectButtonRects[i],atlasTex1,collectButtonActiveAtlasCoor);				
				if(GUI.Button(collectButtonRects[i],string.Empty,noBGButtonStyle))
				{ // Collect Bonus		
					EventManager.CurrentEvent.ClaimProgressReward(i);
				}
			}
			else
			{
				GUI.DrawTextureWithTexCoords(collectButtonRects[i],atlasTex1,collectButtonInactiveAtlasCoor);				
			}
		}
	
		// Medal Badge
		GUI.DrawTextureWithTexCoords(medalRect,atlasTex1,medalAtlasCoor);
		
		// Back Button
		GUI.DrawTexture(backButtonRect,buttonTex);
		// The texture is drawn first, and the text-only button style lies on top as the click
		// area.
		if(GUI.Button(backButtonRect,"BACK",buttonMiddleTextStyle)){
			GameManager.LoadScene(Common.sceneMainMenu);
		}
		
		// Enter Button
		GUI.DrawTexture(enterButtonRect,buttonTex);
		if(GUI.Button(enterButtonRect,"ENTER",buttonMiddleTextStyle))
		{
			// Entry is handled by the current event object itself.
			EventManager.CurrentEvent.EnterEvent();	
		}
		
		// Rankings Button
		GUI.DrawTexture(rankingButtonRect,buttonWideTex);
		if(GUI.Button(rankingButtonRect,"EVENT RANKING",buttonMiddleTextStyle))
		{
			// The flag is set before the table opens, so the board stops drawing from the next
			// OnGUI pass until the close callback clears it.
			isShowingLeaderboard = true;
			RankingTableGUI.ShowRankingTable();
		}
	}
}
