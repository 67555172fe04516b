/*
 * Records achievements per id and map, shows each newly earned one as an animated banner and pays
 * its gold or screw reward. It also draws a scrollable achievement list that opens from a button
 * at the top of the screen. Init runs after Awake has set the shared instance: it loads the saved
 * records and the description text, then builds rects, textures and styles. AddAchivement updates
 * achievedList, appends to achievementDisplayQueue and saves; Update then starts one banner at a
 * time, and ShowNextAchievement sets its text and calls Reward. FixedUpdate slides the list in and
 * out and reads touches or clicks that close it, while OnGUI draws the banner, the list and the
 * button.
 */
using System.Collections.Generic ;
using UnityEngine;
using System;

/// <summary>
/// MonoBehaviour whose single instance is reached through the static staticScript; every static
/// member below goes through it, so calling any of them before Awake has run throws a
/// NullReferenceException.
/// </summary>
public class AchievementHandler : MonoBehaviour {
	
	
	//achievement manager - used to add achievements and display them
	//uses its own gui so it will not break the UI if placed in manager
	public static bool IsShowingAchievement
	{
		// Reads and writes the instance's isShowingAchievement flag, which is true from the moment
		// the list starts opening until its closing slide has finished.
		get
		{
			return staticScript.isShowingAchievement ;
		}
		set
		{
			staticScript.isShowingAchievement = value ;
		}
	}
	
	
	/// <summary>
	/// Set in Awake; if several instances wake, the last one wins.
	/// </summary>
	private static AchievementHandler staticScript ;
	/// <summary>
	/// Text and background index of the banner now on screen, both filled by ShowNextAchievement;
	/// the tier picks the achievementBGs entry.
	/// </summary>
	private string showingAchievementString ;
	private int currentAchievementTier ;
	/// <summary>
	/// Holds the skin's thumb texture while DrawAchievementList swaps in thumbVerticalNewTex, so it
	/// can be put back after the scroll view.
	/// </summary>
	private Texture2D thumbVerticalOldTex; 
	public Texture2D thumbVerticalNewTex;
	public Texture[] achievementBGs ;
	
	/// <summary>
	/// Banner rects: the small pair is where the grow animation starts, the full pair where it
	/// ends, and curentDisplayRect and desDisplayRect hold the interpolated values drawn each
	/// frame.
	/// </summary>
	private Rect smallDisplayRect ;
	private Rect smallDesDisplayRect ;
	private Rect fullDisplayRect ;
	private Rect curentDisplayRect ;
	private Rect fullDesDisplayRect ;
	private Rect desDisplayRect ;
	/// <summary>
	/// Dodge sequence read in Reward for DODGE_STREAK, and read again by GetValueDrawReward to
	/// choose gold or screws.
	/// </summary>
	private float lastestDodgeStreak;
	/// <summary>
	/// Pending banners as {id, value, mapID}; the head entry is the one on screen and is removed
	/// only when its display time runs out.
	/// </summary>
	private List<int[]> achievementDisplayQueue = new List<int[]> () ;
	/// <summary>
	/// Seconds since the current banner started. A value above achievementShowDuration means no
	/// banner is drawn and the queue may start a new one.
	/// </summary>
	private float timeSinceStartShowingAchievement = 9999f ;
	private float timeUntillFullyShow = 1f ;
	private float achievementShowDuration = 4f ; //this plus two seconds should cover it (to wait for animation and transitions)
	
	
	/// <summary>
	/// Saved records as {id, value, mapID}. AddAchivement keeps at most one per id and map, and
	/// value is the best reached so far.
	/// </summary>
	private List<int[]> achievedList	 = new List<int[]> () ;
	private List<int[]> achievementProgress	 = new List<int[]> () ;
	/// <summary>
	/// Ids whose value is a record where smaller beats larger, as checked in HasAchievementDone.
	/// </summary>
	private AchievementIDEnum[] lowerIsBetterList = new AchievementIDEnum[]{AchievementIDEnum.FIXED_RECORD, AchievementIDEnum.SELF_IMPROVEMENT} ;
	/// <summary>
	/// Ids that HasAchievementDone never reports as done, so each AddAchivement call queues and
	/// pays them again.
	/// </summary>
	private AchievementIDEnum[] repeatableList = new AchievementIDEnum[]{AchievementIDEnum.DESTROY_BY_MACHINEGUN, AchievementIDEnum.DEATH_ON_HEAVEN_GATE} ;
	
	//Achievement List in Game Setting
	public Texture[] medalsAchievementTex ;
	/// <summary>
	/// Slot 0 is never loaded; InitTexs fills slots 1 to 21.
	/// </summary>
	private Texture[] iconTypeAchievementTex = new Texture[22];
	public Texture[] typeRewardAchievementText ;
	public Texture[] groupRowBGTex = new Texture[2];
	public Texture backgroundParentTex ;
	public Texture bgBlackFullScreenTex ;
	public Texture lineBlueSeperateTex ;
	
	/// <summary>
	/// Scroll offset of the list, written both by GUI.BeginScrollView and by touch drags in
	/// CheckTouchHideAchievement.
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero ;
	
	/// <summary>
	/// Off-screen top offset the list slides from and to. It is read from Screen.height once, when
	/// the component is created.
	/// </summary>
	private float maximumY = - Screen.height ;
	
	
	/// <summary>
	/// Group rect the whole list is drawn in; only its y changes during the slide animations.
	/// </summary>
	private Rect fullScreenRect ;
	private Rect achievementListBGRect ;
	private Rect achievementListScrollParentRect ;
	private Rect viewScrollRect ;
	/// <summary>
	/// One rect per list row, built in InitRects from achievementNo.
	/// </summary>
	private Rect[] groupRowRect ;
	private Rect lineBlueSeperateRect ;
	private Rect iconInRowRect ;
	
	private Rect nameAchieveInRowRect ;
	private Rect descriptionAchieveInRowRect ;
	private Rect medalAchieveInRowRect ;
	private Rect goldRewardAchieveInRowRect ;
	private Rect screwRewardAchieveInRowRect ;
	private Rect goldLabelAchieveInRowRect ;
	private Rect screwLabelAchieveInRowRect ;
	
	private Rect achievementButtonRect;
	private Rect bgBlackFullScreenRect ;
	
	private GUIStyle achievementButtonStyle ;
	
	// set a GUIStyle for our label/bonus text;
	private GUIStyle valueRewardLabel;
	private GUIStyle titleAchievementRowLabel ;
	private GUIStyle descriptionAchievementRowLabel ;
	private GUIStyle verticalScrollBarStyle ;
	private GUIStyle horizontalScrollBarStyle ;
	
	/// <summary>
	/// Resting y of the opened list. Nothing in the class assigns it, so it stays at its default of
	/// 0.
	/// </summary>
	private float minimumY ;
	/// <summary>
	/// Seconds a list slide takes; timerShowHide falls from 1 to 0 over this span.
	/// </summary>
	private float durationAppear = 1f ;
	
	private float timerShowHide = 1f ;
	
	/// <summary>
	/// At most one of these two is true, because both Launch methods return early while either is
	/// set.
	/// </summary>
	private bool startingShowAchievement = false ;
	private bool startingHideAchievement = false ;
	/// <summary>
	/// Drives the drawing of the list. LaunchHideAchievement also sets it to true, and FixedUpdate
	/// clears it once the hide slide ends.
	/// </summary>
	private bool isShowingAchievement = false ;
	
	/// <summary>
	/// Number of ids (102, 2 and 3) that LoadAchievementDescription expands into six per-map rows;
	/// used to size the row arrays.
	/// </summary>
	public static int numberAchievementForMap = 3 ;
	/// <summary>
	/// Total row count of the list, set by LoadAchievementDescription and read by InitRects and
	/// DrawAchievementList.
	/// </summary>
	public static int achievementNo = 0;
	/// <summary>
	/// Input fields and selection of the test panel in DrawTestAchievement; achievementTestList
	/// holds every enum name and is built in Init.
	/// </summary>
	private string valueStringTest="0";
	private string mapStringTest="0" ;
	private bool isTestingAchievement = false ;
	private int selectedAchievement ;
	private string[] achievementTestList  ;
	
	// touch scrolling of the achievement list
	private float verticalScrollPos ;
	private int currentFingerID ;
	/// <summary>
	/// Screen position where the current touch began; cleared when a touch ends.
	/// </summary>
	private Vector2 origional ;
	private Vector2 destination ;
	private bool isTouching ;
	private bool isHoldingScroll ;
	/// <summary>
	/// Finger that owns the current drag, plus the total vertical drag distance and the start time
	/// used to choose the scroll speed.
	/// </summary>
	private int fingerIdDrag ;
	private float lengthDrag ;
	private float startTimeStamp ;
	
	/// <summary>
	/// Parallel arrays with one entry per list row: title, description, achievement id, type column
	/// and map slot (0, or 1 to 6 for per-map rows).
	/// </summary>
	public static string[] nameAchievementList ;
	public static string[] descriptionAchievementList ;
	
	public static int[] typeAchievement ;
	public static int[] indexAchievement ;
	public static int[] mapIndexAchievement ;

	
	// Use this for initialization
	void Start () {
	
	
	}
	
	/// <summary>
	/// Publishes this instance for all static members; it must run before Init or any AddAchivement
	/// call.
	/// </summary>
	private void Awake()
	{
		staticScript = this ;
	}
	
	/// <summary>
	/// Order matters: records come before descriptions because titles pick their tier from the
	/// records, and descriptions come before InitRects because the row layout is sized from
	/// achievementNo. InitStyles reads GameManager.Skin, so the skin must already be set.
	/// </summary>
	public static void Init()
	{
		LoadAchievement();
		LoadAchievementDescription() ;
		staticScript.InitRects() ;
		staticScript.InitTexs();
		staticScript.InitStyles() ;
		
		// Names of every enum member in declaration order, for the test panel's selection grid;
		// the chosen grid index is turned back into an id with Enum.Parse.
		List<string> achiementStrList = new List<string>() ;
		
		foreach(AchievementIDEnum ach in Enum.GetValues(typeof(AchievementIDEnum)))
		{
			achiementStrList.Add(ach.ToString()) ;
		}
		
		staticScript.achievementTestList = achiementStrList.ToArray() ;
	}
	
	/// <summary>
	/// Copies the skin styles so size and colour changes stay local. The exception is
	/// titleAchievementRowLabel, which is the skin's own style object, so the font size set below
	/// also applies everywhere else that style is used. Screens 720 pixels wide or less get title
	/// and description fonts two points smaller.
	/// </summary>
	private void InitStyles()
	{
        achievementButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("AchievementButton"));
		horizontalScrollBarStyle = new GUIStyle(GameManager.Skin.horizontalScrollbar) ;
		verticalScrollBarStyle = new GUIStyle(GameManager.Skin.verticalScrollbar) ;
		valueRewardLabel = new GUIStyle(GameManager.Skin.GetStyle("valueRewardLabel"));
		valueRewardLabel.normal.textColor = Color.yellow;
		titleAchievementRowLabel = GameManager.Skin.GetStyle("TitleAchievementRowLabel");
		descriptionAchievementRowLabel = new GUIStyle(GameManager.Skin.GetStyle("DescriptionAchievementRowLabel")); 
		                             
		// Uses the hover background in the normal state, so the scrollbar looks the same whether
		// or not it is hovered.
		verticalScrollBarStyle.normal.background = verticalScrollBarStyle.hover.background;
		
		if( Screen.width <= 720 )
		{
			titleAchievementRowLabel.fontSize = 18;
			descriptionAchievementRowLabel.fontSize = 16;
			valueRewardLabel.fontSize = 14;
		}
		else
		{
			titleAchievementRowLabel.fontSize = 20;
			descriptionAchievementRowLabel.fontSize = 18;
			valueRewardLabel.fontSize = 14;
		}
	}

	/// <summary>
	/// Loads ico_achievement_1 to ico_achievement_21 from Resources; a missing file leaves that
	/// slot null instead of raising an error.
	/// </summary>
	private void InitTexs()
	{
		for (int i = 1; i < iconTypeAchievementTex.Length;++i)
		{
			iconTypeAchievementTex[i] = (Texture) Resources.Load("Textures/Achievements/icons/ico_achievement_"+i);
		}
	}
	
	/// <summary>
	/// All layout comes from the screen size at call time, so calling it again after a resolution
	/// change rebuilds it. It needs achievementNo to be at least 1, because row sizes are read from
	/// groupRowRect[0].
	/// </summary>
	private void InitRects()
	{
		
		float achievementButtonWidth = Screen.width * 0.125f ;
		// The button is square, since the 133/133 ratio is 1. It is raised by a tenth of its
		// height, so its top edge sits just above the screen.
		float achievementButtonHeight = achievementButtonWidth * (float) 133/(float) 133 ;
		
		achievementButtonRect = new Rect(Screen.width / 2f - achievementButtonWidth / 2f, 0 - achievementButtonHeight * 0.1f, achievementButtonWidth,achievementButtonHeight) ;
		
		
		// The banner is 15% of screen height with a 509:74 aspect ratio, centred horizontally and
		// placed 20% down. For 1280x720 this gives height 108, width about 742.9, x about 268.5
		// and y 144.
		float displayHeight = Screen.height * 0.15f ;
		float displayWidth = displayHeight * (float) 509/(float) 74 ;
		
		float displayX = (Screen.width - displayWidth) / 2f ;
		float displayY = (float) Screen.height * 0.2f ;
		
		//the display of the details of the achievement
		fullDisplayRect = new Rect(displayX,displayY, displayWidth,displayHeight) ;
		
		// Starts fully grown, so the rect is defined before Update first animates it.
		curentDisplayRect = fullDisplayRect ;
		
		// Text area, inset by 10% of the banner width from the left and 10% of its height from the
		// top.
		fullDesDisplayRect = new Rect(displayX + displayWidth * 0.1f, displayY + displayHeight * 0.1f, displayWidth * 0.9f, displayHeight * 0.8f) ;
		desDisplayRect = fullDesDisplayRect ;
		
		// The small start rect is half as wide and an eighth as tall as the full one and shares
		// its centre, so the banner grows out from the middle.
		float smallDisplayWidth = displayWidth / 2f ;
		float smallDisplayHeight = displayHeight / 8f ;
		
		
		float smallDisplayX = (Screen.width - smallDisplayWidth) / 2f  ;
		float smallDisplayY = displayY + displayHeight / 2f - smallDisplayHeight / 2f ;
		
		smallDisplayRect = new Rect(smallDisplayX, smallDisplayY ,smallDisplayWidth ,smallDisplayHeight);
		
		float smallDesDisplayWidth = fullDesDisplayRect.width / 2f ;
		float smallDesDisplayHeight = fullDesDisplayRect.height / 8f ;
		
		
		// Start rect for the text: x is offset 15% into the small banner, and y is centred on the
		// full text area.
		float smallDesDisplayX = (Screen.width - smallDisplayWidth) / 2f + smallDisplayWidth * 0.15f ;
		float smallDesDisplayY = fullDesDisplayRect.y + fullDesDisplayRect.height / 2f - smallDisplayHeight / 2f  ;
		
		smallDesDisplayRect = new Rect(smallDesDisplayX, smallDesDisplayY ,smallDesDisplayWidth ,smallDesDisplayHeight);
		
		// The list starts one screen height above the view, out of sight.
		fullScreenRect  = new Rect(0 ,maximumY,(float) Screen.width,(float) Screen.height) ;
		
		
		// The list background is 80% of screen height with a 512:309 ratio, centred horizontally,
		// and starts a tenth of its own height from the top.
		float achievementListBGHeight = Screen.height * 0.8f ;
		float achievementListBGWidth = achievementListBGHeight * (float) 512/(float) 309;
		
		achievementListBGRect = new Rect (Screen.width / 2 - achievementListBGWidth / 2, 0 + achievementListBGHeight * 0.1f, achievementListBGWidth, achievementListBGHeight)  ;
		
		// The scroll area inside the background starts 2.5% in from the left and 17.5% down, and
		// is 96.5% wide and 75% tall.
		float prdtX = achievementListBGRect.width * 0.025f;
		float prdtY = achievementListBGRect.height * 0.175f ;
		float prdtW =  achievementListBGRect.width * 0.965f ;
		float prdtH =  achievementListBGRect.height * 0.75f ;
		
		achievementListScrollParentRect = new Rect(achievementListBGRect.x + prdtX,achievementListBGRect.y + prdtY, prdtW  , prdtH ) ;
		
		// Content height is a quarter of the scroll area per row, so four rows fit in view; with
		// 25 rows the content is 6.25 scroll areas tall.
		viewScrollRect = new Rect(0,0, achievementListScrollParentRect.width * 0.96f,achievementListScrollParentRect.height * 0.25f * achievementNo  ) ;
		
		groupRowRect = new Rect[achievementNo] ;
		
		for (int i = 0 ; i < groupRowRect.Length ; i++)
		{
			// Row i starts i quarter-heights down. Its height, content height divided by
			// achievementNo, equals that same quarter, so rows touch without gaps.
			groupRowRect[i] = new Rect(0, i * (achievementListScrollParentRect.height * 0.25f), viewScrollRect.width, viewScrollRect.height / achievementNo );
		}
		
		float groupRowWidth = groupRowRect[0].width ;
		float groupRowHeight = groupRowRect[0].height ;
		
		// The icon square is 90% of the row height, with horizontal and vertical paddings taken
		// from the row height as well.
		float icoW = groupRowHeight * 0.9f;
		float icoXRowPadd = groupRowHeight * .15f;
		float icoYRowPadd = groupRowHeight * .0375f;
		
		iconInRowRect = new Rect (icoXRowPadd,icoYRowPadd,icoW,icoW );
		
		float nameAchieveH = groupRowHeight * 0.2f;
		
		float nameAchieveW = groupRowWidth - icoXRowPadd - icoW;
		float desAchieveW = (groupRowWidth  - 2 * icoXRowPadd - icoW) * 0.7f;
		
		// The x reduces to icoXRowPadd * 2, because + icoW - icoW cancels. The title is two
		// nameAchieveH tall, and the description rect sits directly under it.
		nameAchieveInRowRect = new Rect (icoXRowPadd * 2 + icoW - icoW ,icoYRowPadd * 2.5f,nameAchieveW,nameAchieveH * 2) ;
		descriptionAchieveInRowRect = new Rect(nameAchieveInRowRect.x,nameAchieveInRowRect.y + nameAchieveInRowRect.height, desAchieveW + icoW,icoW - nameAchieveH) ;
		
		// The medal column sits right of the description. The reward icon goes half a medal below
		// the medal's top, and its label one gold-icon height above that, centred on the medal.
		float medalWidth = icoW/2 ;
		
		float medalX = nameAchieveInRowRect.x + desAchieveW + icoXRowPadd + medalWidth * 1.5f + icoW ; 
		
		float medalY = icoYRowPadd ;
		
		float medalAWH = medalWidth / 1.5f;
		
		medalAchieveInRowRect = new Rect(medalX, medalY ,medalAWH ,medalAWH);
		
		float goldRX = medalX;
		float goldRY = medalY + medalWidth;
		float goldRW = medalWidth ;
		// These heights keep the gold (107:63) and screw (97:72) icon aspect ratios.
		float goldRH = goldRW * (float) 63/(float) 107;
		float screwRH = goldRW * (float) 72/(float) 97;
		
		goldRewardAchieveInRowRect = new Rect(goldRX + goldRW / 3,goldRY,goldRW,goldRH);
		screwRewardAchieveInRowRect = new Rect(goldRX + goldRW / 3,goldRY,goldRW,screwRH);
		
		
		
		goldLabelAchieveInRowRect = new Rect(medalAchieveInRowRect.x + medalAchieveInRowRect.width / 2 - goldRW,goldRY - goldRH,goldRW * 2,goldRH) ;
		screwLabelAchieveInRowRect = new Rect(medalAchieveInRowRect.x + medalAchieveInRowRect.width / 2 - goldRW,goldRY - goldRH,goldRW * 2,screwRH) ;
		
		// The separator is a thin strip in the bottom 2.5% of each row, 95% of the row width.
		lineBlueSeperateRect = new Rect(0 + groupRowWidth * 0.025f,groupRowHeight * 0.975f,groupRowWidth * 0.95f,groupRowHeight * 0.025f ) ;
		
		bgBlackFullScreenRect = new Rect(0 ,0 ,(float) Screen.width,(float) Screen.height) ;
	}	

	/// <summary>
	/// Grows the banner from the small rects to the full ones and counts its display time. When
	/// that time reaches achievementShowDuration, the head of the queue is removed and the next
	/// entry, if any, starts.
	/// </summary>
	void Update () {
	
		// Mathf.Lerp clamps t at 1, and t is twice the elapsed time, so the banner is fully grown
		// after 0.5 s and stays full for the remaining 3.5 s.
		if (timeSinceStartShowingAchievement < achievementShowDuration)
		{
			//working with animations for the appearance and disappearance of the achievement notification.
			curentDisplayRect.x = Mathf.Lerp(smallDisplayRect.x,fullDisplayRect.x,2 * timeSinceStartShowingAchievement) ;
			curentDisplayRect.y = Mathf.Lerp(smallDisplayRect.y,fullDisplayRect.y,2 * timeSinceStartShowingAchievement) ;
			curentDisplayRect.width = Mathf.Lerp(smallDisplayRect.width,fullDisplayRect.width,2 * timeSinceStartShowingAchievement) ;
			curentDisplayRect.height = Mathf.Lerp(smallDisplayRect.height,fullDisplayRect.height,2 * timeSinceStartShowingAchievement) ;
			
			desDisplayRect.x = Mathf.Lerp(smallDesDisplayRect.x,fullDesDisplayRect.x,2 * timeSinceStartShowingAchievement) ;
			desDisplayRect.y = Mathf.Lerp(smallDesDisplayRect.y,fullDesDisplayRect.y,2 * timeSinceStartShowingAchievement) ;
			desDisplayRect.width = Mathf.Lerp(smallDesDisplayRect.width,fullDesDisplayRect.width,2 * timeSinceStartShowingAchievement) ;
			desDisplayRect.height = Mathf.Lerp(smallDesDisplayRect.height,fullDesDisplayRect.height,2 * timeSinceStartShowingAchievement) ;
			
			
			// Time is added after the rects are set, so the first frame of a banner draws the
			// small rects at t = 0.
			timeSinceStartShowingAchievement += Time.deltaTime ;
			
			if (timeSinceStartShowingAchievement >= achievementShowDuration)
			{
				OnFinishedDisplayingAchievement() ;
			}
			
		}
		
		
		// Starts the first banner when none is showing. After OnFinishedDisplayingAchievement has
		// started the next one the timer is back at 0, so this branch does not also fire in the
		// same frame.
		if (timeSinceStartShowingAchievement >= achievementShowDuration && achievementDisplayQueue.Count > 0)
		{
			ShowNextAchievement();
		}
		
		
	
	}
	
	/// <summary>
	/// Steps the list slide animations, holds the finish board countdown while a banner shows, and
	/// handles touches or clicks that close the list.
	/// </summary>
	void FixedUpdate()
	{
		//achievement list
		
		if(startingShowAchievement)
		{
			
			// timerShowHide runs from 1 down to 0; inside FixedUpdate, Time.deltaTime is the fixed
			// step.
			timerShowHide -= Time.deltaTime / durationAppear ;
			
			// Show slide: the base position goes from maximumY to 0 and is multiplied by (1 -
			// erInX), where erInX grows from 0 to 2. For a 720 high screen, t = 1 gives -720, t =
			// 0.5 gives 0, t = 0.25 gives +90 (overshooting below the rest position) and t = 0
			// gives 0.
			float erInX = Mathf.Lerp(2,0,timerShowHide);
			
			float pressY = Mathf.Lerp(minimumY,maximumY,timerShowHide) ;
			
			pressY -= pressY * erInX ; 
			
			fullScreenRect  = new Rect(0 ,pressY,(float) Screen.width,(float) Screen.height) ;
			
			// The last step can push t below 0, but Mathf.Lerp clamps it, so the list ends exactly
			// at y 0.
			if (timerShowHide <= 0)
			{
				startingShowAchievement = false ;
			}
		}
		
		if (startingHideAchievement)
		{
			
			timerShowHide -= Time.deltaTime / durationAppear ;
			
			// Hide slide: the base goes from 0 to maximumY and is multiplied by (1 + erInX). For a
			// 720 high screen, t = 1 gives 0, t = 0.5 gives -720 and t = 0 gives -2160, so the
			// list speeds up as it leaves through the top.
			float erInX = Mathf.Lerp(2,0,timerShowHide);
			
			float pressY = Mathf.Lerp(maximumY,minimumY,timerShowHide) ;
			
			pressY += pressY * erInX ; 
			
			fullScreenRect  = new Rect(0 ,pressY,(float) Screen.width,(float) Screen.height) ;
			
			if (timerShowHide <= 0)
			{
				startingHideAchievement = false ;
				// The list is drawn through the whole hide slide and stops being drawn only here.
				isShowingAchievement = false ;
			}
		}
		
		if (timeSinceStartShowingAchievement < achievementShowDuration)
		{
			// Holds GamePresentation's finish board countdown at 3 on every fixed step while a
			// banner is on screen, whenever that object exists.
			if (GamePresentation.staticScript != null)
			{
				GamePresentation.staticScript.timeShowFinishBoardCountdown = 3f ;
			}
			
		}
		
		// Called on every fixed step, but it returns at once unless the list is showing.
		CheckTouchHideAchievement() ;
		
		
	}
	
	
	/// <summary>
	/// The queue is not empty here: the timer only runs below achievementShowDuration after
	/// ShowNextAchievement has read a head entry, and that entry stays until this removal.
	/// </summary>
	void OnFinishedDisplayingAchievement()
	{
		//remove the first one, then display the next one.
		achievementDisplayQueue.RemoveAt(0) ;
		
		if (achievementDisplayQueue.Count > 0)
		{
			ShowNextAchievement();
		}
	}
	
	/// <summary>
	/// Shorthand for value 0 on map 0.
	/// </summary>
	public static void AddAchivement(AchievementIDEnum achievementType)
	{
		AddAchivement(achievementType,0,0) ;
	}
	/// <summary>
	/// Shorthand for map 0.
	/// </summary>
	public static void AddAchivement(AchievementIDEnum achievementType, int achievValue)
	{
		AddAchivement(achievementType,achievValue,0) ;
	}
	
	/// <summary>
	/// Keeps one record per id and map, whose value is the best reached so far, queues the banner
	/// (which plays the sound and gives the reward) and saves. A done achievement is not added again,
	/// except a repeatable one, which HasAchievementDone never answers as done.
	/// </summary>
	public static void AddAchivement(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		// If a record already exists, its value is overwritten in place; otherwise a new record is
		// appended. Example: DROP_EVADE stored as 10 and added with 100 becomes 100; adding it
		// again with 10 then returns here, because HasAchievementDone reports it as done.
		if (HasAchievementDone(achievementType, achievValue, mapID))
		{
			return ;
		}
		
		if (staticScript.HasAchievementInAchievedList((int) achievementType, mapID))
		{
			// Updates every record that matches, although AddAchivement itself keeps at most one
			// per id and map.
			foreach(int[] achievementInList in staticScript.achievedList)
			{
				if (achievementInList[0] == (int) achievementType && achievementInList[2] == mapID)
				{
					achievementInList[1] = achievValue ;
				}
			}
		}
		else
		{
			staticScript.achievedList.Add(new int[]{(int) achievementType, achievValue, mapID}) ;
		}
		
		// No reward is paid here. Reward runs when this entry reaches the head of the queue and
		// ShowNextAchievement starts its banner.
		staticScript.achievementDisplayQueue.Add(new int[]{(int) achievementType, achievValue, mapID}) ;
		
		// The record is saved now, while the currency and the profile save happen later in Reward.
		staticScript.SaveAchievementProgress() ;
		
		// The list titles pick their tier from the record.
		LoadAchievementDescription() ;
	}
	
	/// <summary>
	/// Pays the currency for one id and value, then shows and logs only what actually changed: gold
	/// and screws are sampled before the switch and compared after it. A value that matches no
	/// branch pays nothing and logs nothing. Every gold payment is also added to
	/// GameManager.ForCheckGold, and the profile is saved at the end whatever was paid.
	/// </summary>
	private static void Reward(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		int gold = GameManager.Gold;
		int screw = GameManager.Screws;
	    
        switch (achievementType)
		{
			case AchievementIDEnum.BUY_EACH_UPGRADE:
				if (achievValue == 1)
				{
					GameManager.Screws += 100 ;
				}
				else if (achievValue == 2)
				{
					GameManager.Screws += 200 ;
				}
				else if (achievValue == 4)
				{
					GameManager.Screws += 400 ;
				}
				break ;
			
			case AchievementIDEnum.FIXED_RECORD:
				if (achievValue == 90)
				{
					GameManager.Screws += 100 ;
				}
				else if (achievValue == 120)
				{
					GameManager.Screws += 20 ;
				}
				else if (achievValue == 150)
				{
					GameManager.Screws += 10 ;
				}
				break ;
			
			// Pays ten gold per unit of the value, so a value of 125 pays 1250 gold.
			case AchievementIDEnum.SELF_IMPROVEMENT:
				GameManager.Gold += 10 * achievValue ;
				GameManager.ForCheckGold += 10 * achievValue ;
				break ;
			
			case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
				GameManager.Screws += 500 ;
				break ;
			
			case AchievementIDEnum.WIN_ALL_MAP:
				GameManager.Gold += 1000 ;
				GameManager.ForCheckGold += 1000 ;
				break ;
			
			case AchievementIDEnum.WIN_EACH_SERIES:
				GameManager.Gold += 1000 ;
				GameManager.ForCheckGold += 1000 ;
				break ;
			
			case AchievementIDEnum.PEACEFULL_WIN:
				GameManager.Gold += 250 ;
				GameManager.ForCheckGold += 250 ;
				break ;
			
			// Pays from the current dodge sequence in PlayerData, not from achievValue. Below 10
			// it pays 2^n gold (7 gives 128); from 10 up it pays 2^n / 10 screws, truncated (12
			// gives 4096 / 10 = 409).
			case AchievementIDEnum.DODGE_STREAK:
				staticScript.lastestDodgeStreak = PlayerData.GetDodSequence();
				if(staticScript.lastestDodgeStreak < 10)
				{
					int valueGold = (int) Mathf.Pow(2,staticScript.lastestDodgeStreak) ;
					GameManager.Gold += (int) Mathf.Pow(2,staticScript.lastestDodgeStreak) ;
					GameManager.ForCheckGold += valueGold;
				}
				else
				{
					GameManager.Screws += (int) (Mathf.Pow(2,staticScript.lastestDodgeStreak) / 10f) ;
				}
				break ;
			
			// Gold or screws is chosen by the current map's dodge success count, while the amount
			// comes from achievValue: 2^value gold, or 2^value / 10 screws truncated.
			case AchievementIDEnum.DODGE_COUNT:
				if(GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID] < 10)
				{
					int valueGold = (int) Mathf.Pow(2,(float) achievValue) ;
					Debug.Log(valueGold);
					GameManager.Gold += valueGold ;
					GameManager.ForCheckGold += valueGold;
				}
				else
				{
					GameManager.Screws += (int) (Mathf.Pow(2,achievValue) / 10f) ;
				}
				break ;
			
			case AchievementIDEnum.NITROCEPTION:
				GameManager.Gold += 50 ;
				GameManager.ForCheckGold += 50 ;
				break ;
			
			case AchievementIDEnum.TOTAL_METER:
				if (achievValue == 1000)
				{
					GameManager.Gold += 100 ;
					GameManager.ForCheckGold += 100 ;
				}
				else if (achievValue == 5000)
				{
					GameManager.Gold += 500 ;
					GameManager.ForCheckGold += 500 ;
				}
				else if (achievValue == 50000)
				{
					GameManager.Gold += 5000 ;
					GameManager.ForCheckGold += 5000 ;
				}
				else if (achievValue == 100000)
				{
					GameManager.Gold += 10000 ;
					GameManager.ForCheckGold += 10000 ;
				}
				break ;
			
			case AchievementIDEnum.DROP_EVADE:
				if (achievValue == 1)
				{
					GameManager.Screws += 10 ;
				}
				else if (achievValue == 10)
				{
					GameManager.Screws += 50 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 250 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
				if (achievValue == 1)
				{
					GameManager.Screws += 10 ;
				}
				else if (achievValue == 10)
				{
					GameManager.Screws += 20 ;
				}
				else if (achievValue == 50)
				{
					GameManager.Screws += 50 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 100 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_BY_DROP:
				if (achievValue == 1)
				{
					GameManager.Screws += 20 ;
				}
				else if (achievValue == 10)
				{
					GameManager.Screws += 40 ;
				}
				else if (achievValue == 50)
				{
					GameManager.Screws += 100 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 200 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_BY_HOMING:
				if (achievValue == 1)
				{
					GameManager.Screws += 5 ;
				}
				else if (achievValue == 10)
				{
					GameManager.Screws += 10 ;
				}
				else if (achievValue == 50)
				{
					GameManager.Screws += 25 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 50 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_BY_GLOBAL:
				if (achievValue == 1)
				{
					GameManager.Screws += 5 ;
				}
				else if (achievValue == 10)
				{
					GameManager.Screws += 10 ;
				}
				else if (achievValue == 50)
				{
					GameManager.Screws += 25 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 50 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
				GameManager.Screws += 10 ;
				break ;
			
			case AchievementIDEnum.WIN_WITH_ALL_TANKS:
				GameManager.Screws += 1000 ;
				break ;
			
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
				if (achievValue == 10)
				{
					GameManager.Screws += 10 ;
				}
				else if (achievValue == 50)
				{
					GameManager.Screws += 50 ;
				}
				else if (achievValue == 100)
				{
					GameManager.Screws += 100 ;
				}
				break ;
			
			case AchievementIDEnum.DESTROY_ALL:
				GameManager.Gold += 200 ;
				GameManager.ForCheckGold += 200 ;
				break ;
			
			default:
				break ;
		}
		
		// The differences, not the switch branches, decide what gets logged, so a branch that pays
		// nothing leaves no effect and no log entry.
		int goldChange = GameManager.Gold - gold ;
		
		if (goldChange > 0)
		{
			RewardEffect(goldChange,3,true) ;
			// The log entry holds the amount, the id, the value and the map.
			TransactionLog.AddAction(TransactionAction.FinishAchievement, new int[]{goldChange,(int) achievementType,achievValue,mapID});
		}
		
		int screwChange = GameManager.Screws - screw ;
		
		if (screwChange > 0)
		{
			RewardEffect(screwChange,3,false) ;
			TransactionLog.AddScrewAction(TransactionAction.FinishAchievement, new int[]{screwChange,(int) achievementType,achievValue,mapID});
		}

		PlayerData.SaveProfile(GameManager.ProfileID);
	}
	
	/// <summary>
	/// Plays the pickup sound and spawns a PunchText effect seven units in front of and one unit
	/// below the parent camera. The effect is parented to the camera with zero local rotation and
	/// shows text such as "+400 Screws".
	/// </summary>
	private static void RewardEffect(int amount, float duration, bool isGold)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f);
		
		Transform parent = CameraControl.ParentCamera ;
		GameObject emitter = EffectManager.ShowEffect(GraphicalEffect.PunchText, parent.position + 7f * parent.forward - parent.up, duration);
		emitter.transform.parent = CameraControl.ParentCamera ;
		emitter.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		string textMessage = "+" + amount ;
		
		if (isGold)
		{
			textMessage += " Gold" ;
		}
		else
		{
			textMessage += " Screws" ;
		}
		
		emitter.GetComponent<TextMesh>().text = textMessage;
		Utility.PunchText(emitter, 1f);
	}
	
	
	
	/// <summary>
	/// Done when the record for the id and map holds the value or a better one: lower for
	/// lowerIsBetterList, higher for the others. A repeatable achievement is never done.
	/// </summary>
	public static bool HasAchievementDone(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		// Repeatable ids return false before any record is looked at.
		if (Array.IndexOf(staticScript.repeatableList, achievementType) >= 0)
		{
			return false ;
		}
		
		foreach(int[] achievementInList in staticScript.achievedList)
		{
			// Only the first record with this id and map decides. Lower-is-better example: stored
			// 120 and asked about 150 gives true (already better); asked about 90 gives false.
			if (achievementInList[0] == (int) achievementType && achievementInList[2] == mapID)
			{
				if (Array.IndexOf(staticScript.lowerIsBetterList, achievementType) >= 0)
				{
					return achievementInList[1] <= achievValue ;
				}
				
				// Higher-is-better example: stored 50 and asked about 10 gives true; asked about
				// 100 gives false.
				return achievementInList[1] >= achievValue ;
			}
		}
		
		// With no record for this id and map, the achievement is not done.
		return false ;
	}
	
	/// <summary>
	/// Maps a stored value to the tier index used to pick a title from a '|'-separated list in
	/// LoadAchievementDescription. Ids and values not listed give 0, including the value 0 returned
	/// when there is no record. FIXED_RECORD runs in reverse (150 gives 0, 120 gives 1, 90 gives
	/// 2), because lower is better there.
	/// </summary>
	private static int GetAchievementProgress (AchievementIDEnum achievementID, int achievementValue)
	{
		switch(achievementID)
		{
		
            // 1 gives 0, 2 gives 1 and 4 gives 2; any other value breaks out to the final return
            // 0.
            case AchievementIDEnum.BUY_EACH_UPGRADE:
			if (achievementValue == 4)
			{
				return 2 ;
			}
			
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 2)
			{
				return 1 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_DROP:
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 10)
			{
				return 1 ;
			}
			
			if (achievementValue == 50)
			{
				return 2 ;
			}
			
			if (achievementValue == 100)
			{
				return 3 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_GLOBAL:
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 10)
			{
				return 1 ;
			}
			
			if (achievementValue == 50)
			{
				return 2 ;
			}
			
			if (achievementValue == 100)
			{
				return 3 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_HOMING:
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 10)
			{
				return 1 ;
			}
			
			if (achievementValue == 50)
			{
				return 2 ;
			}
			
			if (achievementValue == 100)
			{
				return 3 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
			if (achievementValue == 10)
			{
				return 0 ;
			}
			
			if (achievementValue == 50)
			{
				return 1 ;
			}
			
			if (achievementValue == 100)
			{
				return 2 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 10)
			{
				return 1 ;
			}
			
			if (achievementValue == 50)
			{
				return 2 ;
			}
			
			if (achievementValue == 100)
			{
				return 3 ;
			}
			break ;
			
			case AchievementIDEnum.DROP_EVADE:
			if (achievementValue == 1)
			{
				return 0 ;
			}
			
			if (achievementValue == 10)
			{
				return 1 ;
			}
			
			if (achievementValue == 100)
			{
				return 2 ;
			}
			break ;
			
			case AchievementIDEnum.FIXED_RECORD:
			if (achievementValue == 150)
			{
				return 0 ;
			}
			
			if (achievementValue == 120)
			{
				return 1 ;
			}
			
			if (achievementValue == 90)
			{
				return 2 ;
			}
			break ;
			
			case AchievementIDEnum.TOTAL_METER:
			if (achievementValue == 1000)
			{
				return 0 ;
			}
			
			if (achievementValue == 5000)
			{
				return 1 ;
			}
			
			if (achievementValue == 50000)
			{
				return 2 ;
			}
			
			if (achievementValue == 100000)
			{
				return 3 ;
			}
			break ;
			default:
			return 0 ;
		}
		return 0 ;
	}
	
	/// <summary>
	/// Resets the banner timer, reads the queue head without removing it, sets the banner text and
	/// background tier, then pays the reward. If the value matches no branch for its id, or the id
	/// has no case, the text and tier keep whatever the previous banner set.
	/// </summary>
	private void ShowNextAchievement()
	{
		timeSinceStartShowingAchievement = 0 ;
		
		SoundManager.PlayClipEnum(SoundClipEnum.achievement_unlocked);
		AchievementIDEnum curAchievement = (AchievementIDEnum) achievementDisplayQueue[0][0];
		int curAchievValue = achievementDisplayQueue[0][1];
		int curAchievMapID = achievementDisplayQueue[0][2];
		switch(curAchievement)
		{
			case AchievementIDEnum.BUY_EACH_UPGRADE:
			if (curAchievValue == 4)
			{
				showingAchievementString = "Achievement Unlocked: Allstar. Reward: 400 screw" ;
				currentAchievementTier = 2 ;
			}
			else if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: 2nd Generation. Reward: 100 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 2)
			{
				showingAchievementString = "Achievement Unlocked: 3rd Generation. Reward: 200 screw" ;
				currentAchievementTier = 1 ;
			}
			break ;
			
			case AchievementIDEnum.DEATH_ON_HEAVEN_GATE:
			showingAchievementString = "Achievement Unlocked: Death on Heaven Gate. Reward: 1 gold" ;
			currentAchievementTier = 2 ;
			break ;
			
			case AchievementIDEnum.DESTROY_ALL:
			showingAchievementString = "Achievement Unlocked: Terminator. Reward: 200 gold" ;
			currentAchievementTier = 2 ;
			break ;
			
			case AchievementIDEnum.DESTROY_BY_DROP:
			if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: Drop Novice. Reward: 20 screw" ;
				currentAchievementTier = 0 ;
			}
			else if ( curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Drop Lover. Reward: 40 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 50)
			{
				showingAchievementString = "Achievement Unlocked: Drop Expert. Reward: 100 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Drop Master. Reward: 200 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_GLOBAL:
			if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: Global Novice. Reward: 5 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Global Lover. Reward: 10 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 50)
			{
				showingAchievementString = "Achievement Unlocked: Global Veteran. Reward: 25 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Global Master. Reward: 50 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_HOMING:
			if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: Homing Novice. Reward: 5 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Homing Lover. Reward: 10 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 50)
			{
				showingAchievementString = "Achievement Unlocked: Homing Veteran. Reward: 25 screw" ;
				currentAchievementTier = 2 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Homing Master. Reward: 50 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
			showingAchievementString = "Achievement Unlocked: Machine Gun Kill. Reward: 10 screw" ;
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
			if (curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Machine Gun Lover. Reward: 10 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 50)
			{
				showingAchievementString = "Achievement Unlocked: Machine Gun Psychopath. Reward: 50 screw" ;
				currentAchievementTier = 2 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Machine Gun Cultist. Reward: 100 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
			if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: Shooter. Reward: 10 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Maskman. Reward: 20 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 50)
			{
				showingAchievementString = "Achievement Unlocked: Expert Shooter. Reward: 50 screw" ;
				currentAchievementTier = 2 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Dead Shot. Reward: 100 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			// Mathf.Pow's result prints as a whole number: value 3 shows "8 gold" and value 12
			// shows "409 screw". mapNames is indexed with the stored map id as it is.
			case AchievementIDEnum.DODGE_COUNT:
			if (curAchievValue < 10)
			{
				showingAchievementString = "Achievement Unlocked: Invisible " + curAchievValue + " times map " + Common.mapNames[curAchievMapID] + ". Reward: " + Mathf.Pow(2,curAchievValue) + " gold" ;
			}
			else
			{
				showingAchievementString = "Achievement Unlocked: Invisible " + curAchievValue + " times map " + Common.mapNames[curAchievMapID] + ". Reward: " + (int) (Mathf.Pow(2,curAchievValue) / 10f) + " screw" ;
			}
			currentAchievementTier = 2 ;
			break ;
			
			case AchievementIDEnum.DODGE_STREAK:
			if (curAchievValue < 10)
			{
				showingAchievementString = "Achievement Unlocked: Invisible Break. Reward: " + Mathf.Pow(2,curAchievValue) + " gold" ;
			}
			else
			{
				showingAchievementString = "Achievement Unlocked: Invisible Break. Reward: " + (int) (Mathf.Pow(2,curAchievValue) / 10f) + " screw" ;
			}
			currentAchievementTier = 2 ;
			break ;
			
			case AchievementIDEnum.DROP_EVADE:
			if (curAchievValue == 1)
			{
				showingAchievementString = "Achievement Unlocked: Quick Thinking I. Reward: 10 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 10)
			{
				showingAchievementString = "Achievement Unlocked: Quick Thinking II. Reward: 50 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 100)
			{
				showingAchievementString = "Achievement Unlocked: Wanted. Reward: 100 screw" ;
				currentAchievementTier = 2 ;
			}
			break ;
			
			case AchievementIDEnum.FIXED_RECORD:
			if (curAchievValue == 150)
			{
				showingAchievementString = "Achievement Unlocked: Record Breaker I. Reward: 10 screw" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 120)
			{
				showingAchievementString = "Achievement Unlocked: Record Breaker II. Reward: 20 screw" ;
				currentAchievementTier = 1 ;
			}
			else if (curAchievValue == 90)
			{
				showingAchievementString = "Achievement Unlocked: No More Record. Reward: 100 screw" ;
				currentAchievementTier = 2 ;
			}
			// The map name is appended after the reward text for every FIXED_RECORD value,
			// including one that matched no branch above.
			showingAchievementString = showingAchievementString + ": " + Common.mapNames[curAchievMapID];
			break ;
		
			case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
			showingAchievementString = "Achievement Unlocked: Second to None. Reward: 500 screw" ;
			currentAchievementTier = 2 ;
			break ;
			
			case AchievementIDEnum.NITROCEPTION:
			showingAchievementString = "Achievement Unlocked: Nitroception. Reward: 50 gold" ;
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.PEACEFULL_WIN:
			showingAchievementString = "Achievement Unlocked: The Tourist. Reward: 250 gold" ;
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.SELF_IMPROVEMENT:
			// The value is split into minutes and seconds, and the hundredths part is always 00
			// because an int modulo 1 is 0. A value of 125 gives "Time: 02:05:00" and a 1250 gold
			// reward.
			string valueString = string.Format("Time: {0:00}:{1:00}:{2:00}", Mathf.FloorToInt(curAchievValue / 60), Mathf.FloorToInt(curAchievValue % 60),  Mathf.FloorToInt((curAchievValue % 1) * 100));
			showingAchievementString = "Achievement Unlocked: Faster " + valueString + ": " + Common.mapNames[curAchievMapID] + ". Reward: " + curAchievValue * 10 + " gold";
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.TOTAL_METER:
			if (curAchievValue == 1000)
			{
				showingAchievementString = "Achievement Unlocked: The Ruler I. Reward: 100 gold" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 5000)
			{
				showingAchievementString = "Achievement Unlocked: The Ruler II. Reward: 500 gold" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 50000)
			{
				showingAchievementString = "Achievement Unlocked: The Ruler III. Reward: 5000 gold" ;
				currentAchievementTier = 0 ;
			}
			else if (curAchievValue == 100000)
			{
				showingAchievementString = "Achievement Unlocked: The Ruler IV. Reward: 10000 gold" ;
				currentAchievementTier = 0 ;
			}
			break ;
			
			case AchievementIDEnum.WIN_ALL_MAP:
			showingAchievementString = "Achievement Unlocked: Race Tracks Legend. Reward: 1000 gold" ;
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.WIN_EACH_SERIES:
			showingAchievementString =  "Achievement Unlocked: Tanks Expert. Reward: 1000 gold" ;
			currentAchievementTier = 1 ;
			break ;
			
			case AchievementIDEnum.WIN_WITH_ALL_TANKS:
			showingAchievementString = "Achievement Unlocked: Tanks Master. Reward: 1000 screw" ;
			currentAchievementTier = 2 ;
			break ;
		}
		// The reward is paid as the banner starts, so each queued entry is paid once, when it
		// reaches the head of the queue.
		Reward(curAchievement,curAchievValue,curAchievMapID);
		
	}
	
	/// <summary>
	/// Subscribes to the back button event while enabled; OnDisable removes the same handler, so a
	/// disabled component is not called and the handler is not added twice.
	/// </summary>
	private void OnEnable()
	{
		GameManager.ClickedPhoneBackButton += ClickedPhoneBackButton ;
	}
	
	private void OnDisable()
	{
		GameManager.ClickedPhoneBackButton -= ClickedPhoneBackButton ;
	}
	
	/// <summary>
	/// Draws nothing while a level loads. The banner is drawn in any scene, but the list and its
	/// button only in scene index 2 when CurrentVersion is above 102.
	/// </summary>
	void OnGUI()
	{
		if(GameManager.IsLoadingLevel) return;
		
		if (timeSinceStartShowingAchievement < achievementShowDuration)
		{

			DrawAchievement() ;
		}
		
		if (GameManager.CurrentSceneIndex == 2 &&  GameManager.CurrentVersion > 102)
		{
			if (isShowingAchievement)
			{
				GUI.DrawTexture(bgBlackFullScreenRect,bgBlackFullScreenTex);
				DrawAchievementList() ;
			}
			
			// The button is hidden during either slide, so a click cannot start a new animation
			// halfway through another.
			if (!startingHideAchievement && !startingShowAchievement)
			{
				//achievement button in the top of the screen
				if (GUI.Button(achievementButtonRect,"",achievementButtonStyle))
				{
					if(isShowingAchievement == false){ LaunchShowAchievement(); }
					else { LaunchHideAchievement() ; }
					
				}
			}
		}
	
	}
	
	/// <summary>
	/// Draws the background for the current tier, then the text through ShadowAndOutline in black
	/// and white. A new style is built on every call, with its font set to a quarter of the current
	/// banner height so the text grows with the animation.
	/// </summary>
	private void DrawAchievement()
	{
		GUI.DrawTexture(curentDisplayRect,achievementBGs[currentAchievementTier]) ;
		
		GUIStyle style = new GUIStyle(GameManager.Skin.label);
		
		style.fontSize = Mathf.RoundToInt(curentDisplayRect.height / 4);
		
		ShadowAndOutline.DrawOutline(desDisplayRect, showingAchievementString, style, Color.black, Color.white,1 ) ;
		

	}
	
	/// <summary>
	/// Debug panel: pick an enum name and type a value and a map, and Add runs the same path as
	/// gameplay. Non-numeric text in either field makes int.Parse throw. Clear deletes only the
	/// saved key for the current profile; achievedList in memory stays as it is.
	/// </summary>
	void DrawTestAchievement()
	{
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");
		
		selectedAchievement = GUI.SelectionGrid(new Rect( Screen.width * 0.2f , Screen.height * 0.1f, Screen.width * 0.6f  ,Screen.width * 0.4f  ),selectedAchievement ,achievementTestList ,3);
		
		GUI.Label(new Rect( Screen.width * 0.2f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen.height * 0.1f  ), "Value: ");
		valueStringTest = GUI.TextField(new Rect( Screen.width * 0.3f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen. height * 0.1f  ), valueStringTest);
		
		GUI.Label(new Rect( Screen.width * 0.4f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen.height * 0.1f  ), "Map: ");
		mapStringTest = GUI.TextField(new Rect( Screen.width * 0.5f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen. height * 0.1f  ), mapStringTest);
		
		if (GUI.Button (new Rect( Screen.width * 0.6f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen. height * 0.1f  ), "Add"))
		{
			if (!HasAchievementDone((AchievementIDEnum) (Enum.Parse(typeof (AchievementIDEnum),  achievementTestList[selectedAchievement])),int.Parse(valueStringTest),int.Parse(mapStringTest)))
			{
				AddAchivement((AchievementIDEnum) (Enum.Parse(typeof (AchievementIDEnum),  achievementTestList[selectedAchievement])),int.Parse(valueStringTest),int.Parse(mapStringTest)) ;
			}
			else
			{
				Debug.LogError("Has already store "+ (AchievementIDEnum) (Enum.Parse(typeof (AchievementIDEnum),  achievementTestList[selectedAchievement])) + " " + valueStringTest + " " + mapStringTest);
			}
		}
		
		if (GUI.Button(new Rect( Screen.width * 0.7f , Screen.width * 0.5f, Screen.width * 0.1f  ,Screen. height * 0.1f  ), "Clear Achievement"))
		{
			EncryptedPlayerPrefs.DeleteKey(GameManager.ProfileID + "_achievement");
		}
	}
	
	/// <summary>
	/// Draws inside fullScreenRect so the slide moves the whole list. The skin's vertical thumb is
	/// replaced by thumbVerticalNewTex at width 15 for this scroll view only and restored
	/// afterwards.
	/// </summary>
	private void DrawAchievementList()
	{
		// achievement list BG
		GUI.BeginGroup(fullScreenRect);
		
		GUI.DrawTexture(achievementListBGRect,backgroundParentTex) ;
		
		thumbVerticalOldTex = GUI.skin.verticalScrollbarThumb.normal.background;
		float oldThumbVerticalWidth = GUI.skin.verticalScrollbarThumb.fixedWidth;
		GUI.skin.verticalScrollbarThumb.normal.background = thumbVerticalNewTex;
		GUI.skin.verticalScrollbarThumb.fixedWidth = 15;
		
		// The content rect is viewScrollRect, sized in InitRects for achievementNo rows.
		scrollPosition = GUI.BeginScrollView(achievementListScrollParentRect, scrollPosition, viewScrollRect,horizontalScrollBarStyle,verticalScrollBarStyle);
		
		// One row per achievement row of the description file (groupRowRect holds achievementNo
		// rows): its tier title, then its description, medal and reward.
		for (int i = 0 ; i < achievementNo; i++)
		{
			// Coordinates inside a row are relative to its group, so every row shares the same
			// in-row rects.
			GUI.BeginGroup(groupRowRect[i]) ;
			GUI.DrawTexture(lineBlueSeperateRect,lineBlueSeperateTex);
			
			GUI.Label(nameAchieveInRowRect, nameAchievementList[i], titleAchievementRowLabel);
			DrawRewardInAchievementList(indexAchievement[i], mapIndexAchievement[i], i);
			GUI.EndGroup() ;
		}
		
		GUI.EndScrollView();
		
		GUI.skin.verticalScrollbarThumb.normal.background = thumbVerticalOldTex;
		GUI.skin.verticalScrollbarThumb.fixedWidth = oldThumbVerticalWidth;
		
		GUI.EndGroup() ;
	
	}
	
	/// <summary>
	/// Draws a title, the description cut to its first 54 characters and a number in the screw
	/// label position.
	/// </summary>
	private void DrawListEvent(string nameEvent, string _description, int _value) 
	{
		GUI.Label(nameAchieveInRowRect, nameEvent, titleAchievementRowLabel);
		
		if(_description.Length > 54)
			_description = _description.Substring(0,54);
		
		GUI.Label(descriptionAchieveInRowRect, _description, descriptionAchievementRowLabel);
		
		GUI.Label(screwLabelAchieveInRowRect, _value + "", valueRewardLabel) ;
	}
	
	/// <summary>
	/// Gets the description, medal, reward type and amount for one row, then draws them. The medal
	/// and reward-type icons share medalAchieveInRowRect. Reward type 1 means screws and uses the
	/// screw label rect; any other value uses the gold label rect.
	/// </summary>
	private void DrawRewardInAchievementList( int _achievementNumber, int _mapIDCur, int indexDescription)
	{
		int medalIndex ;
		int typeRewardIndex;
		float value ;
		string description ;
		
		GetValueDrawReward(_achievementNumber, out medalIndex, out typeRewardIndex, out value, _mapIDCur,out description,indexDescription) ;
		
		GUI.Label(descriptionAchieveInRowRect, description, descriptionAchievementRowLabel);
		
		GUI.DrawTexture(medalAchieveInRowRect,medalsAchievementTex[medalIndex]) ;
		
		GUI.DrawTexture(medalAchieveInRowRect,typeRewardAchievementText[typeRewardIndex]) ;
		
		if (typeRewardIndex == 1)
		{
		    GUI.Label(screwLabelAchieveInRowRect, value + "", valueRewardLabel) ;
		}
		else
		{
			GUI.Label(goldLabelAchieveInRowRect, value + "", valueRewardLabel) ;
		}
		
	}
	
	/// <summary>
	/// Turns a list map slot into a stored map id: slots 1 to 6 become 0 to 5, while 0 stays 0, so
	/// slots 0 and 1 read the same record. Returns the value of the first matching record, or 0
	/// when there is none.
	/// </summary>
	private static int GetValueByAchievement(int achievementID, int mapID)
	{
		if (mapID > 0)
		{
			mapID -- ;
		}
		
		for (int i = 0 ; i < staticScript.achievedList.Count; i++)
		{
			int[] achievementInList = staticScript.achievedList[i] ;
			
			if (achievementID == achievementInList[0] && mapID == achievementInList[2])
			{
				return achievementInList[1] ;
			}
		}
		
		return 0 ;
	}
	
	/// <summary>
	/// Starts from defaults (gold, medal 0, amount 0, raw description) and overwrites them for each
	/// record with this id on any map, so when several records match, the last one in achievedList
	/// wins. With no record the defaults stay and the placeholders are left unfilled.
	/// </summary>
	private void GetValueDrawReward( int _achievementNumber, out int _medalIndex, out int _typeRewardIndex, out float _value, int _mapIDCur, out string _description , int indexDescription)
	{
		_value = 0 ;
		
		_medalIndex = 0 ;
		_typeRewardIndex = 0 ;
		
		_description = descriptionAchievementList[indexDescription];
		
		for (int i = 0 ; i < achievedList.Count; i++)
		{
			if (achievedList[i][0] == _achievementNumber)
			{
				int savedValue = achievedList[i][1] ;
				
				// The id is passed as a numeric string; Enum.Parse accepts a number in string form
				// and returns that enum value.
				switch((AchievementIDEnum) (Enum.Parse(typeof (AchievementIDEnum) , _achievementNumber + "")))
				{
				
	            case AchievementIDEnum.BUY_EACH_UPGRADE:
					_typeRewardIndex = 1 ;
					if (savedValue == 4)
					{
						_medalIndex = 2 ;
						_value = 400 ;
					}
					else if (savedValue == 1)
					{
						_medalIndex = 0 ;
						_value = 100 ;
					}
					else if (savedValue == 2)
					{
						_medalIndex = 1 ;
						_value = 200 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DEATH_ON_HEAVEN_GATE:
					_value = 1 ;
					_medalIndex = 0 ;
				break ;
					
				case AchievementIDEnum.DESTROY_ALL:
					_value = 200 ;
					_typeRewardIndex = 0 ;
					_medalIndex = 0 ;
				break ;
					
				case AchievementIDEnum.DESTROY_BY_DROP:
					_typeRewardIndex = 1 ;
				
					if (savedValue == 1)
					{
						_medalIndex = 2 ;
						_value = 20 ;
					}
					else if ( savedValue == 10)
					{
						_medalIndex = 2 ;
						_value = 40 ;
					}
					else if (savedValue == 50)
					{
						_medalIndex = 1 ;
						_value = 100 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 200 ;
					}
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DESTROY_BY_GLOBAL:
					_typeRewardIndex = 1 ;
				
					if (savedValue == 1)
					{
						_medalIndex = 2 ;
						_value = 5 ;
					}
					else if ( savedValue == 10)
					{
						_medalIndex = 2 ;
						_value = 10 ;
					}
					else if (savedValue == 50)
					{
						_medalIndex = 1 ;
						_value = 25 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 50 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DESTROY_BY_HOMING:
					_typeRewardIndex = 1 ;
				
					if (savedValue == 1)
					{
						_medalIndex = 2 ;
						_value = 5 ;
					}
					else if ( savedValue == 10)
					{
						_medalIndex = 1 ;
						_value = 10 ;
					}
					else if (savedValue == 50)
					{
						_medalIndex = 0 ;
						_value = 25 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 50 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
					_typeRewardIndex = 1 ;
					_medalIndex = 1 ;
					_value = 10 ;
				break ;
					
				case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
					_typeRewardIndex = 1 ;
				
					if (savedValue == 10)
					{
						_medalIndex = 1 ;
						_value = 10 ;
					}
					else if (savedValue == 50)
					{
						_medalIndex = 0 ;
						_value = 50 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 100 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
					_typeRewardIndex = 1 ;
				
					if (savedValue == 1)
					{
						_medalIndex = 2 ;
						_value = 10 ;
					}
					else if ( savedValue == 10)
					{
						_medalIndex = 1 ;
						_value = 20 ;
					}
					else if (savedValue == 50)
					{
						_medalIndex = 0 ;
						_value = 50 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 100 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.DODGE_COUNT:
					
					// Reads the record for this row's map slot: a stored 3 gives medal 1 and 8
					// gold, and a stored 12 gives 409 screws.
					int valueMap = GetValueByAchievement(_achievementNumber, _mapIDCur);
					if (valueMap < 10)
					{
						_medalIndex = 1 ;
						_value = (int) Mathf.Pow(2,valueMap) ;
					}
					else
					{
						_typeRewardIndex = 1 ;
						_value = (int) (Mathf.Pow(2,valueMap) / 10f) ;
					}
					
					// Placeholders are filled only from the record whose map matches this row
					// (slot minus one). Once they are replaced, later records find no placeholder
					// left to replace.
					if (achievedList[i][2] == _mapIDCur - 1)
					{
						_description = _description.Replace("{value_variable}",savedValue.ToString());
						_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur - 1]);
					}
				break ;
					
				case AchievementIDEnum.DODGE_STREAK:
					// Gold or screws is chosen by lastestDodgeStreak, which only Reward sets,
					// while the amount comes from the map-0 record.
					valueMap = GetValueByAchievement(_achievementNumber, 0);
					if (lastestDodgeStreak < 10)
					{
						_medalIndex = 1 ;
						_value = (int) Mathf.Pow(2,valueMap) ;
					}
					else
					{
						_typeRewardIndex = 1 ;
						_medalIndex = 0 ;
						_value = (int) (Mathf.Pow(2,valueMap) / 10f) ;
					}
					
					_description = _description.Replace("{value_variable}",valueMap.ToString());
				break ;
					
				case AchievementIDEnum.DROP_EVADE:
					if (savedValue == 1)
					{
						_medalIndex = 2 ;
						_value = 10 ;
					}
					else if ( savedValue == 10)
					{
						_medalIndex = 1 ;
						_value = 50 ;
					}
					else if (savedValue == 100)
					{
						_medalIndex = 0 ;
						_value = 250 ;
					}
					
					_typeRewardIndex = 1 ;
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.FIXED_RECORD:
					_typeRewardIndex = 1 ;
					if (savedValue == 150)
					{
						_medalIndex = 2 ;
						_value = 10 ;
					}
					else if (savedValue == 120)
					{
						_medalIndex = 1 ;
						_value = 20 ;		
					}
					else if (savedValue == 90)
					{
						_medalIndex = 0 ;
						_value = 100 ;
					}
					
					if (achievedList[i][2] == _mapIDCur - 1)
					{
						_description = _description.Replace("{value_variable}",savedValue.ToString());
						_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur - 1]);
					}
				break ;
					
				case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
					_typeRewardIndex = 1 ;
					_medalIndex = 0 ;
					_value = 500 ;
				break ;
					
				case AchievementIDEnum.NITROCEPTION:
					_medalIndex = 1 ;
					_value = 50 ;
				break ;
					
				case AchievementIDEnum.PEACEFULL_WIN:
					_medalIndex = 1 ;
					_value = 250 ;
				break ;
					
				case AchievementIDEnum.SELF_IMPROVEMENT:
					_medalIndex = 1 ;
					// Pays ten gold per unit of the stored value for this slot's map; the
					// description shows the best time PlayerData keeps for that map.
					_value = 10 * GetValueByAchievement(_achievementNumber, _mapIDCur);
					
					if (achievedList[i][2] == _mapIDCur - 1)
					{
						_description = _description.Replace("{value_variable}",PlayerData.LoadMinTimeByMap(_mapIDCur - 1).ToString());
						_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur - 1]);
					}
				break ;
					
				case AchievementIDEnum.TOTAL_METER:
					if (savedValue == 1000)
					{
						_medalIndex = 2 ;
						_value = 100 ;
					}
					else if (savedValue == 5000)
					{
						_medalIndex = 2 ;
						_value = 500 ;		
					}
					else if (savedValue == 50000)
					{
						_medalIndex = 2 ;
						_value = 5000 ;
					}
					else if (savedValue == 100000)
					{
						_medalIndex = 2 ;
						_value = 10000 ;
					}
					
					_description = _description.Replace("{value_variable}",savedValue.ToString());
				break ;
					
				case AchievementIDEnum.WIN_ALL_MAP:
					_medalIndex = 1 ;
					_value = 1000 ;
				break ;
					
				case AchievementIDEnum.WIN_EACH_SERIES:
					_medalIndex = 1 ;
					_value = 1000 ;
				break ;
					
				case AchievementIDEnum.WIN_WITH_ALL_TANKS:
					_typeRewardIndex = 1 ;
					_medalIndex = 0 ;
					_value = 1000 ;
				break ;
			   }
			}
		}
	}
	
	/// <summary>
	/// Fills placeholders with a fixed default for each id. For SELF_IMPROVEMENT and FIXED_RECORD,
	/// _mapIDCur must be 1 or more, because mapNames is indexed at _mapIDCur - 1.
	/// </summary>
	private string GetDescriptionDefaultReplaced( int _achievementNumber, int _mapIDCur, string _description)
	{
		string description = _description ;
		
		switch((AchievementIDEnum) (Enum.Parse(typeof (AchievementIDEnum) , _achievementNumber + "")))
				{
					case AchievementIDEnum.BUY_EACH_UPGRADE:
						
						description = _description.Replace("{value_variable}","1");
					break ;
					
					
					case AchievementIDEnum.DESTROY_BY_DROP:
						
						description = _description.Replace("{value_variable}","1");
					break ;
					
					
					case AchievementIDEnum.DESTROY_BY_GLOBAL:
						
						description = _description.Replace("{value_variable}","1");
					break ;
				
					
					case AchievementIDEnum.DESTROY_BY_HOMING:
						
						description = _description.Replace("{value_variable}","1");
					break ;
					
					
					case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
						
						description = _description.Replace("{value_variable}","10");
					break ;
				
					
					case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
						
						description = _description.Replace("{value_variable}","1");
					break ;
					
					
					case AchievementIDEnum.DODGE_COUNT:
						
						description = _description.Replace("{value_variable}","3");
						
					break ;
				
					
					case AchievementIDEnum.DODGE_STREAK:
						description = _description.Replace("{value_variable}","3");
					break ;
					
					
					case AchievementIDEnum.DROP_EVADE:
						
						description = _description.Replace("{value_variable}","10");
					break ;
				
					
					case AchievementIDEnum.SELF_IMPROVEMENT:
						description = _description.Replace("{value_variable}","180");
						description = description.Replace("{map_variable}",Common.mapNames[_mapIDCur - 1]);
					break ;
					
					
					case AchievementIDEnum.TOTAL_METER:
						
						description = _description.Replace("{value_variable}","1000");
					break ;
				
					
					case AchievementIDEnum.FIXED_RECORD:
						
						description = _description.Replace("{value_variable}","90");
						description = description.Replace("{map_variable}",Common.mapNames[_mapIDCur - 1]);
					break ;
				
				}
		
		return description ;

	}
	
	private Texture GetTypeAchievementTex( int _type)
	{
		// Slot 0 holds null, since InitTexs starts loading at 1.
		Texture returnTex = iconTypeAchievementTex[_type];
		return returnTex ;
	}
	/// <summary>
	/// Uses the same match rule as HasAchievementDone (id and map) but does not compare values.
	/// </summary>
	private bool HasAchievementInAchievedList(int _achievementNumber, int _mapID)
	{
		foreach(int[] achievementInList in staticScript.achievedList)
		{
			if (achievementInList[0] == _achievementNumber && achievementInList[2] == _mapID)
			{
				return true ;
			}
		}
		
		return false ;
	}
	
	/// <summary>
	/// Ignored while a slide is running. Places the list one screen above the view and lets
	/// FixedUpdate slide it down to 0.
	/// </summary>
	private void LaunchShowAchievement()
	{
		if (startingHideAchievement || startingShowAchievement)
		{
			return ;
		}
		
		isShowingAchievement = true ;
		timerShowHide = 1 ;
		fullScreenRect = new Rect(0 ,maximumY,(float) Screen.width,(float) Screen.height) ;
		
		startingShowAchievement = true ;
	}
	
	/// <summary>
	/// Keeps isShowingAchievement true so the list is still drawn while it slides out; FixedUpdate
	/// clears the flag at the end of the slide.
	/// </summary>
	private void LaunchHideAchievement()
	{
		if (startingHideAchievement || startingShowAchievement)
		{
			return ;
		}
		
		isShowingAchievement = true ;
		timerShowHide = 1 ;
		fullScreenRect = new Rect(0 ,0,(float) Screen.width,(float) Screen.height) ;
		
		startingHideAchievement = true ;
	}

	
	/// <summary>
	/// Re-enables the component so its Update, FixedUpdate and OnGUI run, then rebuilds
	/// achievedList from the saved string. Records are "id-value-map" joined by commas, and empty
	/// pieces such as the trailing comma written by SaveAchievement are skipped: "5-10-0,7-90-2,"
	/// gives {5,10,0} and {7,90,2}.
	/// </summary>
	public static void LoadAchievement()
	{
		if (! staticScript.enabled)
		{
			staticScript.enabled = true;
		}
		staticScript.achievedList.Clear() ;

		string rawAchievementString = PlayerData.LoadAchievement() ;
		
    	string[] allAchievement = rawAchievementString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries) ;
    	
    	for (int i = 0 ; i < allAchievement.Length; i++)
    	{
			staticScript.achievedList.Add(FromStringToAchievement(allAchievement[i])) ;
		}
	}
	
	private void SaveAchievement()
	{
		string rawAchievementString = string.Empty ;
		
		for (int i = 0 ; i < achievedList.Count; i++)
		{
			// Each record is followed by a comma, so the string always ends with one;
			// LoadAchievement drops that empty last piece.
			rawAchievementString += FromAchievementToString(achievedList[i])+ ",";
		}
		
		PlayerData.SaveAchievement(rawAchievementString) ;
	}
	
	/// <summary>
	/// Keeps the record and the counters the achievements grow from (TOTAL_METER:&lt;profile&gt; and
	/// the others) in the profile; LoadProfile brings both back.
	/// </summary>
	private void SaveAchievementProgress()
	{
		SaveAchievement() ;
		PlayerData.SaveProfileAboutAchievement(GameManager.ProfileID) ;
	}
	
	private string FromAchievementToString(int[] singleAchievement)
	{
		return singleAchievement[0] + "-" + singleAchievement[1] + "-" + singleAchievement[2];
	}
	
	/// <summary>
	/// Expects three numeric parts; fewer parts throw IndexOutOfRangeException, and text that is
	/// not a number throws FormatException.
	/// </summary>
	private static int[] FromStringToAchievement(string singleAchievementString)
	{
		int[] returnAchievement = new int[3];
		
		string[] parting = singleAchievementString.Split(new char[]{'-'}, StringSplitOptions.RemoveEmptyEntries);
		
		returnAchievement[0] = int.Parse(parting[0]) ;
		returnAchievement[1] = int.Parse(parting[1]) ;
		returnAchievement[2] = int.Parse(parting[2]) ;
		
		return returnAchievement ;
	}
	
	/// <summary>
	/// Runs only while the list is shown. On iPhone and Android, a touch that begins outside the
	/// scroll area closes the list, and one that begins inside starts a drag owned by that finger.
	/// On other platforms only a left click outside the area is checked.
	/// </summary>
	private void CheckTouchHideAchievement()
	{
		if (!IsShowingAchievement)
		{
			return ;
		}
		
		//achievement list
		switch (Application.platform)
		{
			
			case RuntimePlatform.IPhonePlayer :
			
			case RuntimePlatform.Android :
			   if (Input.touchCount > 0)
			   {
				   for (int i = 0 ; i < Input.touchCount ; i++)
				   {
					   if (Input.touches[i].phase == TouchPhase.Began)
					   {
						   isTouching = true ;
						   origional = Input.touches[i].position;
						   if (DetectHideAchievementList(origional))
						   {							
							   LaunchHideAchievement() ;
						   }
						   else
						   {
							   fingerIdDrag = Input.touches[i].fingerId;
							   isHoldingScroll = true;
							   startTimeStamp  = Time.realtimeSinceStartup;
							   lengthDrag = 0;
						   }                               
					   }  
					   else if (Input.touches[i].phase == TouchPhase.Moved )
					   {
						   if (isHoldingScroll)
						   {
							   if (Input.touches[i].fingerId == fingerIdDrag)
						    	{
							   		lengthDrag += Mathf.Abs(Input.touches[i].deltaPosition.y);
							   
							    	// Within the first second the step is delta times 20 while the
							    	// total drag is 30 or less, otherwise delta times a fifth of
							    	// the total: delta 5 with total 20 scrolls 100, and delta 5
							    	// with total 50 scrolls 50.
							    	if( Time.realtimeSinceStartup - startTimeStamp <=1)
							   		{                                
							    		// drag was very fast, we will assume lastframe velocity as the velocity of the drag 
							       			scrollPosition.y += Input.touches[i].deltaPosition.y * (lengthDrag <= 30? 20 : lengthDrag * 0.2f) ;                                                         
							   		}
							   		else
							   		{
							    		// drag was not that fast, 
							    		if (Input.touches[i].deltaPosition.y != 0)
							    		{
									        // After the first second the step is the delta plus 30
									        // in its own direction: delta 5 scrolls 35, and delta
									        // -5 scrolls -35.
									        scrollPosition.y += Input.touches[i].deltaPosition.y + (Input.touches[i].deltaPosition.y > 0? 30 : -30 );
							    	
							    		}
							   		}
						    	}
						   	}
						} 
					   else if (Input.touches[i].phase == TouchPhase.Ended)
					   {
							// Only the dragging finger's release ends the drag, while the start
							// point is cleared when any finger is released.
							if (Input.touches[i].fingerId == fingerIdDrag)
							{
						    	isHoldingScroll = false ;
						    	isTouching = false ;
						    	lengthDrag = 0;
							}
						
						origional = Vector2.zero ;
						
						   
						}
				   }
			   }
			break ;

			default:
				
				Vector2 originMouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y) ;
				// GetMouseButtonDown is true only in the frame the button goes down, so holding
				// the button does not close the list again.
				if (Input.GetMouseButtonDown(0) && DetectHideAchievementList(originMouse))
				{
					LaunchHideAchievement() ;
				}
			break ;
		}
		
	}
	
	/// <summary>
	/// Returns true when the point lies outside the scroll area grown by 5% of its size on every
	/// side, which means the touch or click should close the list.
	/// </summary>
	bool DetectHideAchievementList(Vector2 _position)
	{
		if (!new Rect(achievementListScrollParentRect.x - achievementListScrollParentRect.width * 0.05f , achievementListScrollParentRect.y - achievementListScrollParentRect.height * 0.05f , achievementListScrollParentRect.width * 1.1f, achievementListScrollParentRect.height * 1.1f).Contains(_position))
		{
			return true ;
		}
		
		return false ;
	}
	
	/// <summary>
	/// Rebuilds the list row arrays from the description text. Each line is
	/// "id;type;title;description", and the title may hold tiers separated by '|'. There are lines
	/// + 5 * numberAchievementForMap rows, because ids 102, 2 and 3 take six rows each instead of
	/// one: 10 lines give 25 rows.
	/// </summary>
	public static void LoadAchievementDescription()
	{		
		string[] allDescription = GameManager.DescriptionAchievementText.text.Split('\n');
		achievementNo = allDescription.Length + 6 * numberAchievementForMap - numberAchievementForMap;
		
		indexAchievement = new int[achievementNo] ;
		typeAchievement = new int[achievementNo] ;
		nameAchievementList = new string[achievementNo] ;
		descriptionAchievementList = new string[achievementNo] ;
		
		mapIndexAchievement = new int[achievementNo] ;
		int increaseI = 0 ;
		for (int i = 0 ; i < allDescription.Length ; i++)
		{
			string[] itemInfo = allDescription[i].Split(';') ;
			
			indexAchievement[increaseI] = int.Parse(itemInfo[0]);
			if (indexAchievement[increaseI] == 201)
			{
				Debug.Log("To check");
			}
			typeAchievement[increaseI] = int.Parse(itemInfo[1]);
			descriptionAchievementList[increaseI] = itemInfo[3];
			
			mapIndexAchievement[increaseI] = 0 ;
			
			// The tier comes from the map-0 record; with no record the value is 0 and the first
			// title tier is used.
			int valueByAchievement = GetValueByAchievement(indexAchievement[increaseI], 0) ;
	
			int progress = GetAchievementProgress((AchievementIDEnum) indexAchievement[increaseI], valueByAchievement ) ;
			
			string titleInList = itemInfo[2] ;
			
			if (!titleInList.Contains("|"))
			{
				nameAchievementList[increaseI] = titleInList ;
			}
			else
			{
				string[] titleDiff = titleInList.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
				// A title "A|B|C" with progress 1 gives "B".
				nameAchievementList[increaseI] = titleDiff[progress] ;
			}
			
			nameAchievementList[increaseI] = nameAchievementList[increaseI].ToString().ToUpper();
			
			// For per-map ids, the j = 1 row overwrites the single row just written, since
			// increaseI has not moved yet; five more rows follow, giving one row for each of the
			// six maps.
			if (int.Parse(itemInfo[0]) == 102 || int.Parse(itemInfo[0]) == 2 || int.Parse(itemInfo[0]) == 3)
			{
				for (int j = 1 ; j <= 6 ; j++)
				{
					indexAchievement[increaseI] = int.Parse(itemInfo[0]);
					typeAchievement[increaseI] = int.Parse(itemInfo[1]);
					descriptionAchievementList[increaseI] = itemInfo[3];
					
					mapIndexAchievement[increaseI] = j ;
					
					// GetValueByAchievement subtracts one from any map id above zero.
					valueByAchievement = GetValueByAchievement(indexAchievement[increaseI], mapIndexAchievement[increaseI]) ;
	
					progress = GetAchievementProgress((AchievementIDEnum) indexAchievement[increaseI], valueByAchievement ) ;
					
					titleInList = itemInfo[2] ;
			
					if (!titleInList.Contains("|"))
					{
						nameAchievementList[increaseI] = titleInList ;
					}
					else
					{
						string[] titleDiff = titleInList.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
						nameAchievementList[increaseI] = titleDiff[progress] ;
					}
					
					// The row title gets the map name appended, for example "NAME | " plus
					// mapNames[0] for map slot 1, and is then uppercased.
					nameAchievementList[increaseI] += " | " + Common.mapNames[j - 1] ;
			
					nameAchievementList[increaseI] = nameAchievementList[increaseI].ToString().ToUpper();
					
					increaseI ++ ;
					
				}
			}
			else
			{
				// Every other id takes exactly one row.
				increaseI ++ ;
			}
			
		}
	}
	
	private void ClickedPhoneBackButton()
	{
		// The back button closes the list when it is open; LaunchHideAchievement ignores the press
		// during a slide.
		if (isShowingAchievement)
		{
			LaunchHideAchievement() ;
		}
	}
}
