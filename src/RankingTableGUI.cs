/*
 * Shows a full-screen leaderboard with IMGUI, laid out on a 1136x640 design and scaled to the
 * screen. Start requests the ranking data, and the reply is parsed into weekly and all-time lists
 * for four league tiers, plus the player's own record for each period. Awake stores the instance
 * for the static ShowRankingTable entry point, and it builds rects before styles because font
 * sizes come from row heights. OnGUI draws the modal table only after ShowRankingTable raises the
 * visible flag and a reply has set the data flag; without data it shows a notification instead.
 * Touch drags in Update scroll the table and the reward list with a decaying fling, while the tier
 * tabs and the weekly/total button choose which of the eight lists is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingTableGUI : MonoBehaviour
{
	/// <summary>
	/// Set to the most recent instance in Awake. ShowRankingTable goes through it, so it must not
	/// be called before an instance has woken.
	/// </summary>
	protected static RankingTableGUI staticScript;
	
	/// <summary>
	/// All-time lists, one per tier, filled from the second ':::' section of the reply; the four
	/// lists below hold the weekly section. Each list is replaced with a new one, not cleared, on
	/// every reply.
	/// </summary>
	private System.Collections.Generic.List<RankingVO>	listRankingAllDiamond = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingAllGold = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingAllSilver = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingAllBrozen = new System.Collections.Generic.List<RankingVO>();
	
	private System.Collections.Generic.List<RankingVO>	listRankingDiamond = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingGold = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingSilver = new System.Collections.Generic.List<RankingVO>();
	private System.Collections.Generic.List<RankingVO>	listRankingBrozen = new System.Collections.Generic.List<RankingVO>();
	
	/// <summary>
	/// Points at one of the eight lists above, chosen by SwitchLeagueTier from currentLeagueTier
	/// and isShowingWeekly. It is null until the first reply arrives, which is why drawing waits
	/// for gotRankingTableData.
	/// </summary>
	private	System.Collections.Generic.List<RankingVO>	showingRankingList;
	
	/// <summary>
	/// The player's own weekly and all-time records; DrawPersonalInfo reads whichever one matches
	/// isShowingWeekly.
	/// </summary>
	private	RankingVO	userRanking = new RankingVO();
	private	RankingVO	userRankingAll = new RankingVO();
	
	/// <summary>
	/// Index 0 to 3 into tierTabRects and tierTabAtlasCoors, also cast to RankTier in
	/// SwitchLeagueTier.
	/// </summary>
	private	int		currentLeagueTier;
	
	/// <summary>
	/// Set only after a reply parses all the way through; while it is false, OnGUI shows the
	/// no-data notification instead of the table.
	/// </summary>
	protected	bool	gotRankingTableData;
	
	private	bool	isShowingWeekly = true;
	
	private	bool	isShowingRankingTable;
	
	protected bool isShowingRewardList;
	
    public Texture blackBackgroundTex;
	
	public Texture				lineTex;
	public Texture				blueLineTex;
	public Texture 				atlasTex1;
	public Texture2D			atlasTex2;
	public Texture				sliderThumbTex;
	public Texture				buttonTex;
	
	protected GUIStyle yellowContentStyle;
	protected GUIStyle yellowContentHeaderStyle;
	protected GUIStyle whiteContentStyle;
	protected GUIStyle whiteContentHeaderStyle;
	protected GUIStyle yellowBoldContentStyle;
	protected GUIStyle whiteBoldContentStyle;
	
	protected GUIStyle yellowNumberStyle;
	protected GUIStyle whiteNumberStyle;

	protected GUIStyle rewardContentRankLabelStyle;
	
	protected GUIStyle noBGButtonStyle;
	
	protected GUIStyle buttonTextStyle;
	protected GUIStyle buttonMiddleTextStyle;
	
	protected GUIStyle	usernameStyle;
	protected GUIStyle	userInfoLabelStyle;
	protected GUIStyle	userRankValueStyle;
	protected GUIStyle	userRaceScoreValueStyle;
	
	/// <summary>
	/// Pixels per layout unit of the 1136-wide design. Every layout value is multiplied by it, and
	/// several font sizes derive from it.
	/// </summary>
	protected float					unit = 1;
	
	/// <summary>
	/// Letterboxed 1136:640 area centered on the screen. It is also the modal window rect, so rects
	/// drawn inside the window are relative to its corner.
	/// </summary>
	protected	Rect		parentRect;
	
	//--FRAME--
	protected	Rect	frameRect;
	protected	Rect	frameTopRect;
	protected	Rect	frameRightRect;
	protected	Rect	frameBottomRect;
	protected	Rect	frameLeftRect;
	
	protected	Rect 	headerIconRect;
	protected	Rect	headerTextRect;
	
	protected	Rect	weeklyButtonRect;
	protected	Rect	weeklyArrowRect;
	
	protected	Rect	sliderThumbRect;
	protected	Rect	sliderThumbStartRect;
	protected	Rect	sliderThumbEndRect;
	protected	Rect	innerFrameParentRect;
	protected	Rect	totalFrameParentRect;
	
	protected	Rect	usernameRect;
	
	/// <summary>
	/// Ordered so that index 3 is highest on screen, with each lower index sitting 80 layout units
	/// further down.
	/// </summary>
	protected	Rect[]	tierTabRects = new Rect[4];
	
	protected	Rect	userRankLabelRect;
	protected	Rect	userRankValueRect;
	
	protected	Rect	userLeagueIconRect;
	
	protected	Rect	raceLabelRect;
	protected	Rect	raceValueRect;
	protected	Rect	scoreLabelRect;
	protected	Rect	scoreValueRect;

    protected   Rect    rewardButtonRect;
    protected   Rect    rewardListRankHeaderRect, rewardListRewardHeaderRect;
    protected   Rect    rewardInnerParentRect, rewardTotalParentRect;
    protected   Rect    rewardContentBGRect, rewardContentLeagueRect, rewardContentRankLabelRect, 
                        rewardContentScrewValueRect, rewardContentScrewLabelRect;
	
	/// <summary>
	/// Separator lines under each of the 20 data rows. Index 0 is drawn with the blue texture,
	/// under the header row.
	/// </summary>
	protected	Rect[]	lineRects = new Rect[20];
	
	/// <summary>
	/// 21 rows: index 0 is the column header and indices 1 to 20 hold ranks 1 to 20, so at most 20
	/// entries of a list are ever drawn.
	/// </summary>
	protected	Rect[]	rankLabelRects = new Rect[21];
	protected	Rect[]	usernameLabelRects = new Rect[21];
	protected	Rect[]	matchLabelRects = new Rect[21];
	protected	Rect[]	scoreLabelRects = new Rect[21];

    /// <summary>
    /// Twelve reward rows: three ranks for each of four leagues.
    /// </summary>
    protected   Rect[]  rewardContentRects = new Rect[12];
	protected Rect backButtonRect;
	
	/// <summary>
	/// lastTouchDeltaY keeps the last move delta for the fling that starts when the touch ends.
	/// scrollVelocity is in pixels per second, and deacceleration is how much it shrinks each
	/// second.
	/// </summary>
	protected	float	lastTouchDeltaY;
	protected	float	scrollVelocity;
    protected Vector2   rankingTableScrollPos = Vector2.zero;
    protected	float	timeTouchPhaseEnded;
	protected	float	deacceleration = 2;
    protected	float	speed = 1;

    protected Vector2 rewardScrollPos = Vector2.zero;
	
	/// <summary>
	/// Normalized texture coordinates produced by Utility.GetTexCoor from pixel rectangles in
	/// InitAtlasCoors.
	/// </summary>
	protected	Rect	frameAtlasCoor;
	protected	Rect	frameTopAtlasCoor;
	protected	Rect	frameRightAtlasCoor;
	protected	Rect	frameBottomAtlasCoor;
	protected	Rect	frameLeftAtlasCoor;
	
	protected	Rect	headerIconAtlasCoor;
	protected	Rect	headerTextAtlasCoor;
	
	protected	Rect	weeklyArrowAtlasCoor;
	
	protected	Rect	sliderThumbAtlasCoor;
	protected	Rect	sliderThumbStartAtlasCoor;
	protected	Rect	sliderThumbEndAtlasCoor;
	protected	Rect	innerFrameParentAtlasCoor;
	protected	Rect	totalFrameParentAtlasCoor;
	
    /// <summary>
    /// Indices 0 to 3 hold the selected look of each tier tab, and 4 to 7 hold the unselected look
    /// of the same tiers.
    /// </summary>
    protected	Rect[]	tierTabAtlasCoors = new Rect[8];

    protected   Rect	rewardButtonAtlasCoor;

    protected   Rect[] lineAtlasCoors = new Rect[20];
    protected   Rect[] rankLabelAtlasCoors = new Rect[21];
    protected   Rect[] usernameLabelAtlasCoors = new Rect[21];
    protected   Rect[] matchLabelAtlasCoors = new Rect[21];
    protected   Rect[] scoreLabelAtlasCoors = new Rect[21];

    protected   Rect[]  userLeagueIconAtlasCoors = new Rect[4];

    protected   Rect[] rewardContentBGAtlasCoors = new Rect[4];
    protected   Rect[] rewardContentValueAtlasCoors = new Rect[20];
    protected		Rect[] rewardContentScrewValueAtlasCoors;
    protected Rect rewardContentScrewLabelAtlasCoor;

	/// <summary>
	/// Raised when the back button closes the table, or when the no-data notification is closed.
	/// </summary>
	public static System.Action OnRankingTableClose;
	
	/// <summary>
	/// Order matters here. InitStyles reads unit and the heights of rankLabelRects and
	/// rewardContentRankLabelRect, so InitRects must run first. InitAtlasCoors needs atlasTex1
	/// assigned in the inspector.
	/// </summary>
	private void Awake ()
	{
		staticScript = this;
		
		InitRects();
		InitAtlasCoors();
		InitStyles();
	}
	
	private void Start ()
	{
		// Fires the request. The reply reaches OnGetRankingInfoSuccess through the event
		// subscribed in OnEnable, which Unity runs before Start.
		PHPHandler.GetRankingInfo(SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// Only raises the visible flag and calls the hook; the actual drawing happens in OnGUI on the
	/// following frames.
	/// </summary>
	public static void ShowRankingTable ()
	{
		staticScript.isShowingRankingTable = true;
		staticScript._ShowRankingTable();
	}
	
	/// <summary>
	/// Empty in the base class; a subclass can react to the table being opened here.
	/// </summary>
	protected virtual void _ShowRankingTable ()
	{
	}
	
	protected virtual void InitRects ()
	{
		// Fits the largest 1136:640 box on the screen. At 1920x1080 the ratio 1.778 exceeds 1.775,
		// so height is 1080, width 1917, x 1.5 and unit about 1.6875. At 1024x768 the width limits
		// instead, giving a height of about 577 and a y of about 96.
		if (Screen.width * 1.0f / Screen.height > 1136 * 1.0f / 640)
		{
			parentRect.height = Screen.height;
			parentRect.width = parentRect.height * (1136.0f/640);
		}
		else
		{
			parentRect.width = Screen.width;
			parentRect.height = parentRect.width * (640.0f/1136);
		}
		parentRect.x = (Screen.width - parentRect.width) / 2;
		parentRect.y = (Screen.height - parentRect.height) / 2;
		
		unit = parentRect.width / 1136;
		
		frameRect.width = unit * 920;
		frameRect.height = unit * 622;
		// Frame rects are relative to parentRect, so x here is the horizontal margin inside the
		// window: 920 of 1136 leaves 108 units on each side.
		frameRect.x = (parentRect.width - frameRect.width) / 2;
		frameRect.y = 0;
		
		frameTopRect = frameRect;
		frameTopRect.y = unit * 45;
		frameTopRect.height = unit * 72;
		
		// The side and bottom pieces stack under frameTopRect. The sides start at its bottom edge
		// and run 401 units, and the bottom piece starts where the sides end.
		frameRightRect.width = unit * 29;
		frameRightRect.x = frameRect.x + frameRect.width - frameRightRect.width;
		frameRightRect.y = frameTopRect.y + frameTopRect.height;
		frameRightRect.height = unit * 401;
		
		frameLeftRect.x = frameRect.x;
		frameLeftRect.width = unit * 22;
		frameLeftRect.height = unit * 401;
		frameLeftRect.y = frameRightRect.y;
		
		frameBottomRect.x = frameRect.x;
		frameBottomRect.width = unit * 920;
		frameBottomRect.height = unit * 107;
		frameBottomRect.y = frameLeftRect.y + frameLeftRect.height;
		
		headerIconRect.x = unit * 521;
		headerIconRect.y = unit * 6;
		headerIconRect.width = unit * 93;
		headerIconRect.height = unit * 106;
		
		headerTextRect.width = unit * 158;
		headerTextRect.height = unit * 21;
		headerTextRect.x = unit * 487;
		headerTextRect.y = unit * 86;
		
		weeklyButtonRect.x = unit * 742;
		weeklyButtonRect.width = unit * 196;
		weeklyButtonRect.height = unit * 56;
		weeklyButtonRect.y = unit * 68;
		
		weeklyArrowRect.width = unit * 23;
		weeklyArrowRect.height = unit * 22;
		weeklyArrowRect.x = unit * 892;
		weeklyArrowRect.y = unit * 86;
		
		// Tab 3 sits just left of the frame, and the loop copies its size while stepping each
		// lower index 80 units down. Tabs are 132 units tall, so neighbours overlap by 52 units,
		// and DrawTierTab relies on draw order to put the selected tab on top.
		tierTabRects[3].width = unit * 99;
		tierTabRects[3].height = unit * 132;
		tierTabRects[3].x = frameRect.x - tierTabRects[3].width;
		tierTabRects[3].y = unit * 92;
		float factor = unit * 80;
		for(int i = 2; i >= 0; i--)
		{
			tierTabRects[i] = tierTabRects[3];
			tierTabRects[i].y = tierTabRects[i + 1].y + factor;
		}
		
		//--Slider thumb
		sliderThumbStartRect.x = frameRect.width * 900.0f / 920;
		// The thumb rects are fractions of frameRect because the thumb is drawn inside
		// GUI.BeginGroup(frameRect). The height keeps the thumb's 12:31 aspect.
		sliderThumbStartRect.y = frameRect.height * 116.0f / 622;
		sliderThumbStartRect.width = frameRect.width * 12.0f / 920;
		sliderThumbStartRect.height = sliderThumbStartRect.width * 31.0f / 12;
		
		sliderThumbRect = sliderThumbStartRect;
		
		sliderThumbEndRect = sliderThumbRect;
		// The end position puts the thumb's bottom edge at 486/622 of the frame height.
		// DrawRankingTable interpolates the thumb's y between the start and end values.
		sliderThumbEndRect.y = frameRect.height * 486.0f / 622 - sliderThumbStartRect.height;
		
		innerFrameParentRect.x = unit * 130;
		innerFrameParentRect.width = unit * 895;
		innerFrameParentRect.y = unit * 126;
		innerFrameParentRect.height = unit * 406;
		
		totalFrameParentRect.x = 0;
		totalFrameParentRect.y = 0;
		totalFrameParentRect.width = unit * 870;
		
		// Six rows are visible in the viewport. The content starts at 21 rows (the header plus 20
		// ranks) until SwitchLeagueTier resizes it for the selected list.
		float rowHeight = innerFrameParentRect.height / 6;        
        totalFrameParentRect.height = rowHeight * 21;
		
		for(int i = 0; i < lineRects.Length; i++)
		{
			lineRects[i].x = unit * 18;
			lineRects[i].width = totalFrameParentRect.width - 2 * unit * 18;
			lineRects[i].y = (1 + i) * rowHeight ;
			lineRects[i].height = 2 * unit;
		}
		
		for(int i = 0; i < rankLabelRects.Length; i++)
		{
			rankLabelRects[i].x = unit * 20;
			rankLabelRects[i].y = totalFrameParentRect.y + i * rowHeight;
			rankLabelRects[i].height = rowHeight;
			rankLabelRects[i].width = 115 * unit;
		}
		
		// The RANK header starts two units further left than the rank numbers below it.
		rankLabelRects[0].x = unit * 18;
		
		for(int i = 0; i < usernameLabelRects.Length; i++)
		{
			usernameLabelRects[i].x = unit * 115;
			usernameLabelRects[i].y = rankLabelRects[i].y;
			usernameLabelRects[i].height = rowHeight;
			usernameLabelRects[i].width = 470 * unit;
		}
		
		for(int i = 0; i < matchLabelRects.Length; i++)
		{
			matchLabelRects[i].x = unit * 585;
			matchLabelRects[i].y = rankLabelRects[i].y;
			matchLabelRects[i].height = rowHeight;
			matchLabelRects[i].width = 50 * unit;
		}
		// Only the header cell is widened so the RACE heading fits; the numeric cells below stay
		// 50 units wide.
		matchLabelRects[0].width = 130 * unit;
		
		for(int i = 0; i < scoreLabelRects.Length; i++)
		{
			scoreLabelRects[i].x = unit * 715;
			scoreLabelRects[i].y = rankLabelRects[i].y;
			scoreLabelRects[i].height = rowHeight;
			scoreLabelRects[i].width = 85 * unit;
		}
		
        rewardButtonRect.x = 1028 * unit;
        rewardButtonRect.y = 88 * unit;
        rewardButtonRect.width = 99 * unit;
        rewardButtonRect.height = 132 * unit;
		backButtonRect.x = 830 * unit;
		backButtonRect.y = 570 * unit;
		backButtonRect.width = 200 * unit;
		backButtonRect.height = backButtonRect.width * 56 / 196;
		
		usernameRect.x = 152 * unit;
		usernameRect.width = 216 * unit;
		usernameRect.y = 545 * unit;
		usernameRect.height = 44 * unit;
		
		userRankLabelRect.x = 152 * unit;
		userRankLabelRect.y = 579 * unit;
		userRankLabelRect.width = 93 * unit;
		userRankLabelRect.height = 39 * unit;
		
		userRankValueRect = userRankLabelRect;
		userRankValueRect.x = 245 * unit;
		
		userLeagueIconRect.x = 375 * unit;
		userLeagueIconRect.y = 560 * unit;
		userLeagueIconRect.width = 50 * unit;
		userLeagueIconRect.height = userLeagueIconRect.width * 145 / 130;
		
		raceLabelRect.x = 450 * unit;
		raceLabelRect.y = 540 * unit;
		// The width is taken from Screen.width rather than from unit, which gives the race and
		// score labels ample room.
		raceLabelRect.width = Screen.width;
		raceLabelRect.height = 39 * unit;
		
		raceValueRect = raceLabelRect;
		raceValueRect.x = 545 * unit;
		
		scoreLabelRect = raceLabelRect;
		// The score row sits directly under the race row, and both values share the x of
		// raceValueRect.
		scoreLabelRect.y = raceLabelRect.y + raceLabelRect.height;
		
		scoreValueRect = scoreLabelRect;
		scoreValueRect.x = raceValueRect.x;

        // The reward headers reuse the table's header row position; they are drawn in a group at
        // innerFrameParentRect in DrawRewardList.
        rewardListRankHeaderRect = rankLabelRects[0];

        rewardListRewardHeaderRect = rewardListRankHeaderRect;
        rewardListRewardHeaderRect.x = 540 * unit;

        // The reward viewport starts one row lower than the table viewport, which leaves the fixed
        // header above it, with a 2-pixel margin at the top and the bottom.
        rewardInnerParentRect = innerFrameParentRect;
        rewardInnerParentRect.y += rowHeight + 2;
        rewardInnerParentRect.height -= rowHeight + 4;

        rewardTotalParentRect = totalFrameParentRect;
        // Each reward row is a third of the viewport height and there are 12 rows, so the content
        // is four viewports tall. For example, a 300-pixel viewport gives 100-pixel rows and 1200
        // pixels of content.
        rewardTotalParentRect.height = rewardInnerParentRect.height / 3 * 12;

        for(int i = 0; i < rewardContentRects.Length; i++)
        {
            rewardContentRects[i].x = unit * 18;
            rewardContentRects[i].y = i * rewardInnerParentRect.height/3;
            rewardContentRects[i].height = rewardInnerParentRect.height / 3;
            rewardContentRects[i].width = rewardTotalParentRect.width - 2 * unit * 18;
        }

        // The following rects are relative to one reward row, since each row is its own group, and
        // each is centered vertically in it. The background keeps the 829:70 aspect of its atlas
        // slice.
        rewardContentBGRect.x = 0;
        rewardContentBGRect.width = rewardContentRects[0].width;
        rewardContentBGRect.height = rewardContentBGRect.width * 70 / 829;
        rewardContentBGRect.y = (rewardContentRects[0].height - rewardContentBGRect.height) / 2;

        rewardContentLeagueRect.x = 40 * unit;
        rewardContentLeagueRect.width = 90 * unit;
        rewardContentLeagueRect.height = 84 * unit;
        rewardContentLeagueRect.y = (rewardContentRects[0].height - rewardContentLeagueRect.height) / 2;

        rewardContentRankLabelRect.x = 155 * unit;
        rewardContentRankLabelRect.width = 45 * unit;
        rewardContentRankLabelRect.height = 64 * unit;
        rewardContentRankLabelRect.y = (rewardContentRects[0].height - rewardContentRankLabelRect.height) / 2;

        rewardContentScrewValueRect.x = 522 * unit;
        rewardContentScrewValueRect.width = 131 * unit;
        rewardContentScrewValueRect.height = rewardContentScrewValueRect.width * 52 / 138;
        rewardContentScrewValueRect.y = (rewardContentRects[0].height - rewardContentScrewValueRect.height) / 2;

        rewardContentScrewLabelRect.x = 662 * unit;
        rewardContentScrewLabelRect.width = 131 * unit;
        rewardContentScrewLabelRect.height = 24 * unit;
        rewardContentScrewLabelRect.y = (rewardContentRects[0].height - rewardContentScrewLabelRect.height) / 2;
	}
	
	protected virtual void InitAtlasCoors ()
	{
		// Each pixel rect below is converted by Utility.GetTexCoor against these dimensions.
		float atlasTexWidth = atlasTex1.width;
		float atlasTexHeight = atlasTex1.height;
		
		//--FRAME--
		frameAtlasCoor = Utility.GetTexCoor(new Rect(0, 0, 920, 622), atlasTexWidth, atlasTexHeight);
		
		frameTopAtlasCoor = Utility.GetTexCoor(new Rect(0, 0, 920, 72), atlasTexWidth, atlasTexHeight);
		
		frameRightAtlasCoor = Utility.GetTexCoor(new Rect(24, 184, 29, 401), atlasTexWidth, atlasTexHeight);
		
		frameBottomAtlasCoor = Utility.GetTexCoor(new Rect(0, 75, 920, 107), atlasTexWidth, atlasTexHeight);
		
		frameLeftAtlasCoor = Utility.GetTexCoor(new Rect(0, 184, 22, 401), atlasTexWidth, atlasTexHeight);
		
		headerIconAtlasCoor = Utility.GetTexCoor(new Rect(0, 622, 99, 112), atlasTexWidth, atlasTexHeight);
		headerTextAtlasCoor = Utility.GetTexCoor(new Rect(866, 721, 158, 21), atlasTexWidth, atlasTexHeight);
		
		weeklyArrowAtlasCoor = Utility.GetTexCoor(new Rect(1001, 695, 23, 22), atlasTexWidth, atlasTexHeight);
		
		// Selected-look slices for tabs 0 to 3; the four after them are the unselected slices for
		// the same tabs.
		tierTabAtlasCoors[3] = Utility.GetTexCoor(new Rect(925, 0, 99, 132), atlasTexWidth, atlasTexHeight);
		tierTabAtlasCoors[2] = Utility.GetTexCoor(new Rect(925, 266, 99, 132), atlasTexWidth, atlasTexHeight);
		tierTabAtlasCoors[1] = Utility.GetTexCoor(new Rect(0, 744, 99, 132), atlasTexWidth, atlasTexHeight);
		tierTabAtlasCoors[0] = Utility.GetTexCoor(new Rect(202, 744, 99, 132), atlasTexWidth, atlasTexHeight);

        tierTabAtlasCoors[7] = Utility.GetTexCoor(new Rect(925, 133, 99, 132 ), atlasTexWidth, atlasTexHeight);
        tierTabAtlasCoors[6] = Utility.GetTexCoor(new Rect(925, 399, 99, 132 ), atlasTexWidth, atlasTexHeight);
        tierTabAtlasCoors[5] = Utility.GetTexCoor(new Rect(101, 744, 99, 132 ), atlasTexWidth, atlasTexHeight);
        tierTabAtlasCoors[4] = Utility.GetTexCoor(new Rect(925, 532, 99, 132 ), atlasTexWidth, atlasTexHeight);

        // Indexed by the integer value of a RankTier, both for the player's icon and for each
        // reward row.
        userLeagueIconAtlasCoors[0] = Utility.GetTexCoor(new Rect(286, 879, 130, 145), atlasTexWidth, atlasTexHeight);
        userLeagueIconAtlasCoors[1] = Utility.GetTexCoor(new Rect(418, 880, 129, 144), atlasTexWidth, atlasTexHeight);
        userLeagueIconAtlasCoors[2] = Utility.GetTexCoor(new Rect(154, 879, 130, 145), atlasTexWidth, atlasTexHeight);
        userLeagueIconAtlasCoors[3] = Utility.GetTexCoor(new Rect(0, 879, 152, 143), atlasTexWidth, atlasTexHeight);
		
		rewardButtonAtlasCoor = Utility.GetTexCoor(new Rect(925, 881, 99, 132), atlasTexWidth, atlasTexHeight);

        rewardContentBGAtlasCoors[3] = Utility.GetTexCoor(new Rect(0, 459, 829, 70), atlasTexWidth, atlasTexHeight);
        rewardContentBGAtlasCoors[2] = Utility.GetTexCoor(new Rect(0, 540, 829, 70), atlasTexWidth, atlasTexHeight);
        rewardContentBGAtlasCoors[1] = Utility.GetTexCoor(new Rect(0, 623, 829, 70), atlasTexWidth, atlasTexHeight);
        rewardContentBGAtlasCoors[0] = Utility.GetTexCoor(new Rect(0, 703, 829, 70), atlasTexWidth, atlasTexHeight);

        // Ten reward value slices. DrawRewardList indexes them with
        // RankingRewardManager.RewardIndexByLeagueAndRank, whose result must stay within 0 to 9.
        rewardContentScrewValueAtlasCoors = new Rect[10];
        rewardContentScrewValueAtlasCoors[0] = Utility.GetTexCoor(new Rect(527, 962, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[1] = Utility.GetTexCoor(new Rect(363, 962, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[2] = Utility.GetTexCoor(new Rect(196, 962, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[3] = Utility.GetTexCoor(new Rect(29, 962, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[4] = Utility.GetTexCoor(new Rect(689, 882, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[5] = Utility.GetTexCoor(new Rect(527, 884, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[6] = Utility.GetTexCoor(new Rect(363, 883, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[7] = Utility.GetTexCoor(new Rect(688, 960, 131, 49), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[8] = Utility.GetTexCoor(new Rect(196, 883, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewValueAtlasCoors[9] = Utility.GetTexCoor(new Rect(29, 883, 138, 52), atlasTexWidth, atlasTexHeight);
        rewardContentScrewLabelAtlasCoor = Utility.GetTexCoor(new Rect(840, 984, 137, 50), atlasTexWidth, atlasTexHeight);
	}
	
	protected virtual void InitStyles ()
	{
		// Base header style, with a font size of one third of the row height, so it depends on
		// InitRects having run. The other content styles are copied from it and change the size,
		// font, colour or alignment.
		yellowContentHeaderStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		yellowContentHeaderStyle.normal.textColor = new Color(255.0f/255, 255.0f/255, 22.0f/255);
		yellowContentHeaderStyle.fontSize = Mathf.RoundToInt(rankLabelRects[0].height / 3);
		yellowContentHeaderStyle.wordWrap = false;
		yellowContentHeaderStyle.alignment = TextAnchor.MiddleLeft;
		
		yellowContentStyle = new GUIStyle(yellowContentHeaderStyle);
		yellowContentStyle.font = GameManager.Skin.GetStyle("Roboto").font;
		yellowContentStyle.fontStyle = FontStyle.Normal;
		// Content text is 4 points larger than the headers, bold content is 4 more, and white bold
		// ends up 2 less than yellow bold.
		yellowContentStyle.fontSize += 4;

		yellowNumberStyle = new GUIStyle(yellowContentStyle);
		yellowNumberStyle.alignment = TextAnchor.MiddleCenter;
		
		yellowBoldContentStyle = new GUIStyle(yellowContentStyle);
		yellowBoldContentStyle.fontStyle = FontStyle.Bold;
		yellowBoldContentStyle.fontSize += 4;
		
		whiteContentStyle = new GUIStyle(yellowContentStyle);
		whiteContentStyle.normal.textColor = Color.white;
		
		whiteNumberStyle = new GUIStyle(whiteContentStyle);
		whiteNumberStyle.alignment = TextAnchor.MiddleCenter;

		whiteBoldContentStyle = new GUIStyle(yellowBoldContentStyle);
		whiteBoldContentStyle.normal.textColor = Color.white;
		whiteBoldContentStyle.fontSize -= 2;
		
		whiteContentHeaderStyle = new GUIStyle(yellowContentHeaderStyle);
		whiteContentHeaderStyle.normal.textColor = Color.white;
		
		// The backgrounds are cleared so the button texture drawn underneath with GUI.DrawTexture
		// shows through, while the text and click handling stay.
		buttonTextStyle = new GUIStyle(GameManager.Skin.button);
		buttonTextStyle.normal.background = null;
		buttonTextStyle.hover.background = null;
		buttonTextStyle.active.background = null;
		buttonTextStyle.alignment = TextAnchor.MiddleLeft;
		buttonTextStyle.normal.textColor = Color.white;
		
		buttonMiddleTextStyle = new GUIStyle(buttonTextStyle);
		buttonMiddleTextStyle.alignment = TextAnchor.MiddleCenter;
		
		usernameStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
		usernameStyle.normal.textColor = new Color(52.0f/255, 152.0f/255, 255.0f/255);
		usernameStyle.fontSize = Mathf.RoundToInt(28 * unit);
		usernameStyle.alignment = TextAnchor.MiddleLeft;
		
		userInfoLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto_Light"));
		userInfoLabelStyle.normal.textColor = new Color(117.0f/255, 117.0f/255, 117.0f/255);
		userInfoLabelStyle.fontSize = Mathf.RoundToInt(24 * unit);
		userInfoLabelStyle.alignment = TextAnchor.MiddleLeft;
		
		userRankValueStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		userRankValueStyle.alignment = TextAnchor.MiddleLeft;
		userRankValueStyle.fontSize = Mathf.RoundToInt(24 * unit);
		userRankValueStyle.normal.textColor = Color.white;
		
		userRaceScoreValueStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto_Bold"));
        userRaceScoreValueStyle.normal.textColor = Color.white;
		userRaceScoreValueStyle.alignment = TextAnchor.MiddleLeft;
		userRaceScoreValueStyle.fontSize = Mathf.RoundToInt(24 * unit);

        rewardContentRankLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
        rewardContentRankLabelStyle.alignment = TextAnchor.MiddleCenter;
        rewardContentRankLabelStyle.normal.textColor = Color.white;
        rewardContentRankLabelStyle.fontSize = Mathf.RoundToInt(60 * unit);
        rewardContentRankLabelStyle.wordWrap = false;
        // Starting from 60 layout units, the font shrinks one step at a time until a single digit
        // fits the 64-unit label height; the loop compares only the height.
        GUIContent lblContent = new GUIContent("1");
        while (rewardContentRankLabelStyle.CalcSize(lblContent).y > rewardContentRankLabelRect.height)
            rewardContentRankLabelStyle.fontSize--;

		noBGButtonStyle = GameManager.Skin.GetStyle("NoBG");
	}
	
	private void OnEnable ()
	{
		_OnEnable();
	}
	
	protected virtual void _OnEnable ()
	{
		// Subscribed here and removed in _OnDisable, so a disabled table ignores replies.
		// Overrides should call the base method to keep the pairing.
		PHPHandler.OnGetRankingInfoSuccess += OnGetRankingInfoSuccess;
	}
	
	private void OnDisable ()
	{
		_OnDisable();
	}
	
	protected virtual void _OnDisable ()
	{
		PHPHandler.OnGetRankingInfoSuccess -= OnGetRankingInfoSuccess;
	}
	
	private void Update ()
	{
		_Update();
	}
	
	protected virtual void _Update ()
	{
		// Runs every frame even while the table is hidden, so touches elsewhere in the menu still
		// move the scroll positions.
		UpdateDragging();
	}
	
	private void UpdateDragging ()
	{
		// Both scroll positions follow the drag, whichever view is currently shown.
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.touches[i];
		
			if(touch.phase == TouchPhase.Moved)
			{
				rankingTableScrollPos.y += touch.deltaPosition.y;
                rewardScrollPos.y += touch.deltaPosition.y;

				lastTouchDeltaY = touch.deltaPosition.y;
			}
			
			if(touch.phase == TouchPhase.Ended)
			{
				// A release after at least 10 pixels of last movement flings at that speed; a
				// smaller non-zero move gets 10 pixels per touch frame. Setting deacceleration to
				// the starting speed makes the fling stop in about one second. For example, 20
				// pixels over 0.016 s gives 1250 pixels per second, losing 1250 each second, for
				// roughly 625 pixels of travel at speed 1.
				if(Mathf.Abs(lastTouchDeltaY) >= 10)
				{
					scrollVelocity = (int) (lastTouchDeltaY / touch.deltaTime);
					deacceleration = Mathf.Abs(scrollVelocity);
				}
				else if(lastTouchDeltaY != 0)
				{
					scrollVelocity = Mathf.Sign(lastTouchDeltaY) * 10 / touch.deltaTime;
					deacceleration = Mathf.Abs(scrollVelocity);
				}
				timeTouchPhaseEnded = Time.time;
				// Cleared so that a later Ended with no move in between starts no new fling.
				lastTouchDeltaY = 0;
			}
		}
		
		// The fling runs only while no finger is down. A new touch pauses it without clearing it,
		// and it resumes after release unless that release sets a new velocity.
		if(Input.touchCount == 0)
		{
			if(scrollVelocity > 0)
			{
				rankingTableScrollPos.y += scrollVelocity * speed * Time.deltaTime;
                rewardScrollPos.y += scrollVelocity * speed * Time.deltaTime;

				scrollVelocity -= deacceleration * Time.deltaTime;
				// Snaps to zero below 0.1 so the linear decay cannot overshoot into the opposite
				// direction.
				if(scrollVelocity < 0.1f)
					scrollVelocity = 0;
			}
			else if(scrollVelocity < 0)
			{
				rankingTableScrollPos.y += scrollVelocity * speed * Time.deltaTime;
                rewardScrollPos.y += scrollVelocity * speed * Time.deltaTime;

				scrollVelocity += deacceleration * Time.deltaTime;
				if(scrollVelocity > -0.1f)
					scrollVelocity = 0;
			}
		}
	}
	
	/// <summary>
	/// The reply has two sections split by ':::' (weekly, then all-time). Each section splits by
	/// '&amp;' into five fields: the Diamond, Gold, Silver and Brozen entry lists, then the
	/// player's record. A missing section or field throws an index exception and leaves
	/// gotRankingTableData unchanged.
	/// </summary>
	protected virtual void OnGetRankingInfoSuccess (string result)
	{
		listRankingAllDiamond = new System.Collections.Generic.List<RankingVO>();
		listRankingAllGold = new System.Collections.Generic.List<RankingVO>();
		listRankingAllSilver = new System.Collections.Generic.List<RankingVO>();
		listRankingAllBrozen = new System.Collections.Generic.List<RankingVO>();
		
		listRankingDiamond = new System.Collections.Generic.List<RankingVO>();
		listRankingGold = new System.Collections.Generic.List<RankingVO>();
		listRankingSilver = new System.Collections.Generic.List<RankingVO>();
		listRankingBrozen = new System.Collections.Generic.List<RankingVO>();
		
		// Only the weekly record is recreated here; userRankingAll is filled in place.
		userRanking = new RankingVO();
		
		string [] dataSplit = result.Split(new string[]{":::"}, System.StringSplitOptions.None);
		
		string[] dataLv2 = dataSplit[0].Split(new string[]{"&"}, System.StringSplitOptions.None);
		FillListRanking(dataLv2[0], listRankingDiamond);
		Debug.Log("arrTmpLv2[0]: " + dataLv2[0]);
		FillListRanking(dataLv2[1], listRankingGold);
		Debug.Log("arrTmpLv2[1]: " + dataLv2[1]);
		FillListRanking(dataLv2[2], listRankingSilver);
		Debug.Log("arrTmpLv2[2]: " + dataLv2[2]);
		FillListRanking(dataLv2[3], listRankingBrozen);
		Debug.Log("arrTmpLv2[3]: " + dataLv2[3]);
		
		// The weekly Brozen list is shown first as tier 0. totalFrameParentRect keeps its last
		// height (21 rows at first) until SwitchLeagueTier runs.
		currentLeagueTier = 0;
		showingRankingList = listRankingBrozen;
		
		Debug.Log("arrTmpLv2[4]: " + dataLv2[4]);
		
		GetUserRankingInfo(dataLv2[4], userRanking);
		
		string allTimeData = dataSplit[1];
		dataLv2 = allTimeData.Split(new string[]{"&"}, System.StringSplitOptions.None);
		FillListRanking(dataLv2[0], listRankingAllDiamond);
		FillListRanking(dataLv2[1], listRankingAllGold);
		FillListRanking(dataLv2[2], listRankingAllSilver);
		FillListRanking(dataLv2[3], listRankingAllBrozen);
		
		GetUserRankingInfo(dataLv2[4], userRankingAll);
		
		gotRankingTableData = true;
	}
	
	/// <summary>
	/// Entries are separated by ';' and fields by ':', as name:race:score. For example,
	/// 'p1:12:3400;p2:9:2100;' adds two entries, and the length check skips the empty piece after
	/// the trailing ';'. A non-numeric race or score makes int.Parse throw, and extra fields are
	/// ignored.
	/// </summary>
	private void FillListRanking (string stTmp, System.Collections.Generic.List<RankingVO> listRanking)
	{
		string[] dataSplitLv3;
		string[] dataLv3 = stTmp.Split(new char[]{';'});
		for(int i = 0; i < dataLv3.Length; i++)
		{
			dataSplitLv3 = dataLv3[i].Split(new char[]{':'});
			if(dataSplitLv3.Length >= 3)
			{
				RankingVO rankingVO = new RankingVO();
				rankingVO.Name = dataSplitLv3[0];
				rankingVO.Race = int.Parse(dataSplitLv3[1]);
				rankingVO.Score = int.Parse(dataSplitLv3[2]);
				
				listRanking.Add(rankingVO);
			}
		}
	}
	
	/// <summary>
	/// Expects name:rank:race:score:level, with the level cast to RankTier. An empty string leaves
	/// the passed record as it was, and fewer than five fields throws.
	/// </summary>
	private void GetUserRankingInfo (string stTmp, RankingVO userRankingInfo)
	{
		if(!string.IsNullOrEmpty(stTmp))
		{
			Debug.Log("stTmp: " + stTmp);
			string[] userSplit = stTmp.Split(new char[]{':'});
			userRankingInfo.Name = userSplit[0];
			userRankingInfo.Rank = int.Parse(userSplit[1]);
			userRankingInfo.Race = int.Parse(userSplit[2]);
			userRankingInfo.Score = int.Parse(userSplit[3]);
			
			userRankingInfo.Level = (RankTier)int.Parse(userSplit[4]);
		}
		else
		{
			userRankingInfo = null;
		}
	}
	
	/// <summary>
	/// Picks the weekly or all-time list for the tier, resets the table scroll to the top, and
	/// sizes the content to one header row plus at least five data rows. For example, 12 entries
	/// give 13 rows and 2 entries give 6. A tier value outside the four cases keeps the previous
	/// list.
	/// </summary>
	private void SwitchLeagueTier (int tierIndex)
	{
		currentLeagueTier = tierIndex;
		
		switch((RankTier)tierIndex)
		{
			case RankTier.BRONZE:
				if(isShowingWeekly)
				{
					showingRankingList = listRankingBrozen;
				}
				else
				{
					showingRankingList = listRankingAllBrozen;
				}
			break;
			case RankTier.SILVER:
				if(isShowingWeekly)
				{
					showingRankingList = listRankingSilver;
				}
				else
				{
					showingRankingList = listRankingAllSilver;
				}
			break;
			case RankTier.GOLD:
				if(isShowingWeekly)
				{
					showingRankingList = listRankingGold;
				}
				else
				{
					showingRankingList = listRankingAllGold;
				}
			break;
			case RankTier.DIAMOND:
				if(isShowingWeekly)
				{
					showingRankingList = listRankingDiamond;
				}
				else
				{
					showingRankingList = listRankingAllDiamond;
				}
			break;
		}

        rankingTableScrollPos = Vector2.zero;

		float rowHeight = innerFrameParentRect.height/6; 
		totalFrameParentRect.height = rowHeight * (Mathf.Max(showingRankingList.Count, 5) + 1);
	}
	
	/// <summary>
	/// Data must have arrived before the table opens. Otherwise the open request is dropped, and
	/// the player sees a notification whose close raises OnRankingTableClose.
	/// </summary>
	private void OnGUI ()
	{
		if(isShowingRankingTable)
		{
			if(gotRankingTableData)
			{
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackgroundTex);
				// The returned rect is stored back so the window keeps its position, and the NoBG
				// style draws no window background.
				parentRect = GUI.ModalWindow(0, parentRect, DrawRankingTable, string.Empty, GameManager.Skin.GetStyle("NoBG"));
			}
			else
			{
				isShowingRankingTable = false;
				GameManager.ShowNotification("We can't get ranking data at the moment. Please check back later.", NotificationClose);
			}
		}
	}
	
	private void NotificationClose ()
	{
		if(OnRankingTableClose != null)
		{
			OnRankingTableClose();
		}
	}
	
	/// <summary>
	/// Drawing goes back to front: frame pieces, header, the table or reward content, scroll thumb,
	/// tier tabs, the player's record, then the buttons.
	/// </summary>
	private void DrawRankingTable (int windowID)
	{
		GUI.DrawTextureWithTexCoords(frameRightRect, atlasTex1, frameRightAtlasCoor);
		GUI.DrawTextureWithTexCoords(frameTopRect, atlasTex1, frameTopAtlasCoor);
		GUI.DrawTextureWithTexCoords(frameLeftRect, atlasTex1, frameLeftAtlasCoor);
		GUI.DrawTextureWithTexCoords(frameBottomRect, atlasTex1, frameBottomAtlasCoor);
		
		GUI.DrawTextureWithTexCoords(headerIconRect, atlasTex1, headerIconAtlasCoor);
		GUI.DrawTextureWithTexCoords(headerTextRect, atlasTex1, headerTextAtlasCoor);
		
        if(isShowingRewardList)
        {
            DrawRewardList();
        }
        else
        {
    		DrawRankingContent();
        }

		GUI.BeginGroup(frameRect);
		GUI.DrawTexture(sliderThumbRect, sliderThumbTex);

		// The thumb position is the scroll offset, divided by unit, over the content height.
		// Mathf.Lerp clamps that fraction to 0..1, so the thumb stays between its start and end;
		// the new y is drawn on the next GUI pass.
		float scrollPerc = rankingTableScrollPos.y/unit / totalFrameParentRect.height;
        if(isShowingRewardList)
        {
            scrollPerc = rewardScrollPos.y/unit / rewardTotalParentRect.height;
        }
		sliderThumbRect.y = Mathf.Lerp(sliderThumbStartRect.y, sliderThumbEndRect.y, scrollPerc);
		GUI.EndGroup();
		
		DrawTierTab();
		
		DrawPersonalInfo();
		
		DrawButtons();
	}

	protected virtual void DrawSwitchButton()
	{
		// The label names the period currently displayed, and the leading spaces offset the text
		// inside the button image.
		string switchedLabel = "  TOTAL";
		if(isShowingWeekly)
		{
			switchedLabel = "  WEEKLY";
		}
		
		GUI.DrawTexture(weeklyButtonRect, buttonTex);
		
		if(GUI.Button(weeklyButtonRect, switchedLabel, buttonTextStyle))
		{
			isShowingWeekly = !isShowingWeekly;
			// Re-selecting the same tier swaps in the other period's list and resets the scroll
			// and the content height.
			SwitchLeagueTier(currentLeagueTier);
		}
	}

    protected virtual void DrawRewardButton()
    {
        GUI.DrawTextureWithTexCoords(rewardButtonRect, atlasTex1, rewardButtonAtlasCoor);
        if(GUI.Button(rewardButtonRect, string.Empty, noBGButtonStyle))
        {
            // Toggles between the table and the reward list, starting the reward list at its top.
            isShowingRewardList = !isShowingRewardList;
            rewardScrollPos = Vector2.zero;
        }
    }
	
	private void DrawButtons ()
	{
		DrawSwitchButton();
		GUI.DrawTextureWithTexCoords(weeklyArrowRect, atlasTex1, weeklyArrowAtlasCoor);
		
		DrawRewardButton();
		
		GUI.DrawTexture(backButtonRect, buttonTex);
		if(GUI.Button(backButtonRect, "BACK", buttonMiddleTextStyle))
		{
			// Closing only clears the flag and keeps the parsed data, so reopening shows it at
			// once without a new request.
			isShowingRankingTable = false;

			if(OnRankingTableClose != null)
				OnRankingTableClose();

            MainMenuManager.ShowState = MainMenuState.main;
		}
	}
	
	/// <summary>
	/// Tabs are drawn farthest from the selected tier first (distance 3, then 2, then 1), so nearer
	/// tabs overlap farther ones and the selected tab lands on top. For example, with tier 1
	/// selected the order is tab 3, then tabs 0 and 2, then tab 1.
	/// </summary>
	protected virtual void DrawTierTab ()
	{
		for (int i = 0; i < 4; i++)
		{
			if(Mathf.Abs(i - currentLeagueTier) == 3)
			{
				GUI.DrawTextureWithTexCoords(tierTabRects[i], atlasTex1, tierTabAtlasCoors[i + 4]);
				if(GUI.Button(tierTabRects[i], string.Empty, noBGButtonStyle))
				{
                    isShowingRewardList = false;
					SwitchLeagueTier(i);
				}
			}
		}
		
		for (int i = 0; i < 4; i++)
		{
			if(Mathf.Abs(i - currentLeagueTier) == 2)
			{
				GUI.DrawTextureWithTexCoords(tierTabRects[i], atlasTex1, tierTabAtlasCoors[i + 4]);
				if(GUI.Button(tierTabRects[i], string.Empty, noBGButtonStyle))
				{
                    isShowingRewardList = false;
					SwitchLeagueTier(i);
				}
			}
		}
		
		for (int i = 0; i < 4; i++)
		{
			if(Mathf.Abs(i - currentLeagueTier) == 1)
			{
				GUI.DrawTextureWithTexCoords(tierTabRects[i], atlasTex1, tierTabAtlasCoors[i + 4]);
				if(GUI.Button(tierTabRects[i], string.Empty, noBGButtonStyle))
				{
                    isShowingRewardList = false;
					SwitchLeagueTier(i);
				}
			}
		}

        // While the table shows, the selected tab has no button. During the reward list it is
        // drawn in the unselected look, and a click returns to that tier's table.
        if(!isShowingRewardList)
        {
		    GUI.DrawTextureWithTexCoords(tierTabRects[currentLeagueTier], atlasTex1, tierTabAtlasCoors[currentLeagueTier]);
        }
        else
        {
		    GUI.DrawTextureWithTexCoords(tierTabRects[currentLeagueTier], atlasTex1, tierTabAtlasCoors[currentLeagueTier + 4]);
			if(GUI.Button(tierTabRects[currentLeagueTier], string.Empty, noBGButtonStyle))
			{
                isShowingRewardList = false;
				SwitchLeagueTier(currentLeagueTier);
			}
        }
	}
	
	protected virtual void DrawRankingContent ()
	{
		// Content rects are laid out from the content origin, so lines and labels scroll together
		// inside innerFrameParentRect. The scrollbars are hidden, and UpdateDragging drives the
		// scroll position.
		rankingTableScrollPos = GUI.BeginScrollView(innerFrameParentRect, rankingTableScrollPos, totalFrameParentRect, GUIStyle.none, GUIStyle.none);
		// Lines
		GUI.DrawTexture(lineRects[0], blueLineTex);
		for(int i = 1; i < lineRects.Length; i++)
		{
			GUI.DrawTexture(lineRects[i], lineTex);
		}
		
		GUI.Label(rankLabelRects[0], "RANK", yellowContentHeaderStyle);
		GUI.Label(usernameLabelRects[0], "USER", yellowContentHeaderStyle);
		GUI.Label(matchLabelRects[0], "RACE", yellowContentHeaderStyle);
		GUI.Label(scoreLabelRects[0], "SCORE", yellowContentHeaderStyle);
		
		// Ranks 1 to 3 use yellow styles and ranks 4 to 20 use white. The rank shown is the list
		// position, not a value from the reply, and both loops stop at the list's length.
		for(int i = 1; (i <= 3) && (i <= showingRankingList.Count); i++)
		{
			GUI.Label(rankLabelRects[i], i.ToString(), yellowContentHeaderStyle);
			GUI.Label(usernameLabelRects[i], showingRankingList[i - 1].Name, yellowBoldContentStyle);
			GUI.Label(matchLabelRects[i], showingRankingList[i - 1].Race.ToString(), yellowNumberStyle);
			GUI.Label(scoreLabelRects[i], showingRankingList[i - 1].Score.ToString(), yellowBoldContentStyle);
		}
		
		for(int i = 4; (i < rankLabelRects.Length) && (i <= showingRankingList.Count); i++)
		{
			GUI.Label(rankLabelRects[i], i.ToString(), whiteContentHeaderStyle);
			GUI.Label(usernameLabelRects[i], showingRankingList[i - 1].Name, whiteBoldContentStyle);
			GUI.Label(matchLabelRects[i], showingRankingList[i - 1].Race.ToString(), whiteNumberStyle);
			GUI.Label(scoreLabelRects[i], showingRankingList[i - 1].Score.ToString(), whiteBoldContentStyle);
		}
		
		GUI.EndScrollView();
	}

    protected virtual void DrawRewardList()
    {
        // The headers are drawn in a plain group outside the scroll view, so they stay fixed while
        // the rows scroll beneath them.
        GUI.BeginGroup(innerFrameParentRect);
        GUI.Label(rewardListRankHeaderRect, "RANK", yellowContentHeaderStyle);
        GUI.Label(rewardListRewardHeaderRect, "REWARD", yellowContentHeaderStyle);
        GUI.DrawTexture(lineRects[0], blueLineTex);
        GUI.EndGroup();

        rewardScrollPos = GUI.BeginScrollView(rewardInnerParentRect, rewardScrollPos, rewardTotalParentRect, GUIStyle.none, GUIStyle.none);

        for(int i = 0; i < rewardContentRects.Length; i++)
        {
            RankTier league = RankTier.BRONZE;
            // Rows map to leagues in blocks of three, and the rank is i % 3 + 1. For example, row
            // 7 is SILVER rank 2.
            if((i >= 0) && (i <= 2))
            {
                league = RankTier.DIAMOND;
            }
            else if((i >= 3) && (i <= 5))
            {
                league = RankTier.GOLD;
            }
            else if((i >= 6) && (i <= 8))
            {
                league = RankTier.SILVER;
            }
            else if((i >= 9) && (i <= 11))
            {
                league = RankTier.BRONZE;
            }

            GUI.BeginGroup(rewardContentRects[i]);
            GUI.DrawTextureWithTexCoords(rewardContentBGRect, atlasTex2, rewardContentBGAtlasCoors[(int)league]);
            // The background comes from atlasTex2 and the league icon from atlasTex1, both indexed
            // by the league's integer value.
            GUI.DrawTextureWithTexCoords(rewardContentLeagueRect, atlasTex1, userLeagueIconAtlasCoors[(int)league]);

            string rankLabel = ((i % 3) + 1).ToString();
            GUI.Label(rewardContentRankLabelRect, rankLabel, rewardContentRankLabelStyle);

            // The returned index selects one of the ten reward value slices for this league and
            // rank.
            int screwIndex = RankingRewardManager.RewardIndexByLeagueAndRank(league, (i % 3) + 1);
            GUI.DrawTextureWithTexCoords(rewardContentScrewValueRect, atlasTex2, rewardContentScrewValueAtlasCoors[screwIndex]);

            GUI.DrawTextureWithTexCoords(rewardContentScrewLabelRect, atlasTex2, rewardContentScrewLabelAtlasCoor);
            GUI.EndGroup();
        }
        GUI.EndScrollView();

    }
	
	protected virtual void DrawPersonalInfo ()
	{
		// Shows the record that matches the weekly/total toggle. The league icon index is the
		// record's Level, so it must lie within the four icon slices.
		RankingVO userRankingTemp = userRanking;
		if(!isShowingWeekly)
		{
			userRankingTemp = userRankingAll;
		}
		
		GUI.Label(usernameRect, userRankingTemp.Name, usernameStyle);
		GUI.Label(userRankLabelRect, "Rank:", userInfoLabelStyle);
		GUI.Label(userRankValueRect, userRankingTemp.Rank.ToString(), userRankValueStyle);
		
		GUI.Label(raceLabelRect, "Race:", userInfoLabelStyle);
		GUI.Label(raceValueRect, userRankingTemp.Race.ToString(), userRaceScoreValueStyle);
		
		GUI.Label(scoreLabelRect, "Score:", userInfoLabelStyle);
		GUI.Label(scoreValueRect, userRankingTemp.Score.ToString(), userRaceScoreValueStyle);
		
		GUI.DrawTextureWithTexCoords(userLeagueIconRect, atlasTex1, userLeagueIconAtlasCoors[(int)userRankingTemp.Level]);
	}
}
