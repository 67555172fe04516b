/*
 * Draws the in-race HUD, the start countdown, the end-of-match sequence and the pause and option
 * menus with Unity's immediate-mode GUI, and runs the timers that animate them. Awake publishes
 * the single instance in staticScript, and the many static properties read and write that
 * instance's fields, so other scripts can steer the HUD without holding a reference. Start lays
 * out every Rect from the screen size, then builds the styles, then loads textures and effect
 * pools over many frames. Update and FixedUpdate advance the flashes, resizes, countdowns and gold
 * transfer, and OnGUI reads that shared state on each GUI event to decide what to draw. At the end
 * of a match it runs in order: rank badge, stars, result board, then the score board or the grand
 * prix board.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Meant to exist once per race scene: Awake overwrites staticScript, so a second instance would
/// take over every static property and the first would no longer be reached through them.
/// </summary>
public class GamePresentation : MonoBehaviour
{
    /// <summary>
    /// Selects between the _T and _P recordings of each voiced clip; 0 plays the _T clip and any
    /// other value the _P clip. Awake sets it with Random.Range(0, 2), whose int upper bound is
    /// exclusive, so it is 0 or 1 with equal chance.
    /// </summary>
    public static int voiceActorIndex = 1;
    /// <summary>
    /// Set in Awake and read by every static property below, so those properties throw a
    /// NullReferenceException if used before Awake. Only IsStartedCounting, the WasCompleteCount
    /// getter and the WasInitRects getter check for null and return false instead.
    /// </summary>
    public static GamePresentation staticScript;

    /// <summary>
    /// Skin that every named style comes from: InitStyle fetches styles such as "RankText" and
    /// "ButtonResult" from it, and the menus look up "NoBGButton" and the label styles on each
    /// draw. It must be assigned in the inspector before Start runs.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// True while the pause menu, its restart confirmation or the option menu replaces the HUD in
    /// OnGUI. Set by the pause button, by regaining focus and by the back button; cleared by Resume
    /// and by the back button from the pause menu.
    /// </summary>
    private bool isGamePaused;
    /// <summary>
    /// Like the other static properties here, this only forwards to the field on staticScript; it
    /// has no state of its own.
    /// </summary>
    public static bool IsGamePaused
    {
        get
        {
            return staticScript.isGamePaused;
        }
        set
        {
            staticScript.isGamePaused = value;
        }
    }
    /// <summary>
    /// 0 shows the pause menu (or its restart confirmation when isYesNo is set) and 1 shows the
    /// option menu. Option sets it to 1, Save and Cancel set it back to 0, and the back button
    /// steps it down by one.
    /// </summary>
    private int pauseMenuIndex;
    /// <summary>
    /// Working copies of the option sliders, range 0 to 10. They are filled from SoundManager when
    /// Option is pressed and written back only on Save, so Cancel discards any slider changes.
    /// </summary>
    private float bgmVolume = 5;
    private float sfxVolume = 5;

    private float dodgeSuccess;

    /// Number of seconds between each measurement and display
    public float updateInterval = 0.5F;
    /// <summary>
    /// Mean frames per second over the last completed updateInterval, computed by CalculateFPS.
    /// accum and frames collect the current interval; totalFPS and sampleCount keep a running sum
    /// and count of the finished means.
    /// </summary>
    private float fps = 0.0f;
    private float accum;
    private int frames;
    private float timeleft;
    private int sampleCount;
    private float totalFPS = 0.0f;

    public static float FPS
    {
        get
        {
            return staticScript.fps;
        }
    }

    /// <summary>
    /// Screen-space GUI rects, every one computed in InitRects from Screen.width and Screen.height
    /// with y measured down from the top. They keep the size the screen had when InitRects last
    /// ran; the option menu's Save reruns it.
    /// </summary>
    private Rect bgStarRect;
    private Rect testFordAdd;
    private Rect testFordSub;
    private Rect testTypeControl;
    private Rect testTypeControlLabel;
    private Rect testFordLabel;
    private Rect fullScreenRect;
    private Rect countingRect;
    private Rect goCountingRect;
    private Rect killThemAllRect;
    private Rect rankRect;
    private Rect manaBarBackRect;
    private Rect manaBarFrontRect;
    private Rect lapLabelRect;
    private Rect resultMatchTexRect;
    private Rect resultMatchRect;
    /// <summary>
    /// Width the front mana bar would have at full mana, 41% of the screen width; InitRects sets
    /// manaBarFrontRect with zero width.
    /// </summary>
    private float fullManaBarWidth;
    /// <summary>
    /// Five small segment rects placed by InitRects relative to skillGroupRect, each overlapping
    /// its neighbour by four percent of the gauge height.
    /// </summary>
    private Rect[] hpBarsRects;
    /// <summary>
    /// Clickable area of the ready-skill button in DrawUseSkillButton; InitRects places it and the
    /// public setter lets other scripts move it.
    /// </summary>
    private Rect useMainSkillRect;
    public static Rect UseMainSkillRect
    {
        get
        {
            return staticScript.useMainSkillRect;
        }
        set
        {
            staticScript.useMainSkillRect = value;
        }
    }
    private Rect skillGroupRect;
    private Rect skillGaugeRect;
    private Rect brakeControllerButtonRect;
    public static Rect BrakeControllerButtonRect
    {
        get
        {
            return staticScript.brakeControllerButtonRect;
        }
        set
        {
            staticScript.brakeControllerButtonRect = value;
        }
    }
    /// <summary>
    /// Background of the left touch pad in control type 2. UpdateLRRect re-centres it under each
    /// tap, and OnGUI draws dpadTexLeftHighligh in it while IsDrawingDpadLeft is set.
    /// </summary>
    private Rect dPadLeftBGRect;
    public static Rect DPadLeftBGRect
    {
        get
        {
            return staticScript.dPadLeftBGRect;
        }
        set
        {
            staticScript.dPadLeftBGRect = value;
        }
    }
    /// <summary>
    /// Left turn pad. In the control type 2 layout it covers the left 40% of the width and the top
    /// 80% of the height; in the other layout it is a small bottom-left square that DrawDPad draws
    /// for control type 0.
    /// </summary>
    private Rect dPadLeftRect;
    public static Rect DPadLeftRect
    {
        get
        {
            return staticScript.dPadLeftRect;
        }
        set
        {
            staticScript.dPadLeftRect = value;
        }
    }
    private Rect dPadRightBGRect;
    public static Rect DPadRightBGRect
    {
        get
        {
            return staticScript.dPadRightBGRect;
        }
        set
        {
            staticScript.dPadRightBGRect = value;
        }
    }
    private Rect dPadRightRect;
    public static Rect DPadRightRect
    {
        get
        {
            return staticScript.dPadRightRect;
        }
        set
        {
            staticScript.dPadRightRect = value;
        }
    }
    private Rect dPadLeftDetectorRect;
    private Rect dPadRightDetectorRect;
    /// <summary>
    /// Touch area of the left brake RepeatButton in DrawDPad; IsInLeftBrakeArea tests positions
    /// against it.
    /// </summary>
    private Rect dPadBrakeLeftRect;
    /// <summary>
    /// DrawDPad clears this and then sets it again only if the left brake RepeatButton reports a
    /// press, so it is true only while that button is held on the current GUI event.
    /// </summary>
    public static bool isHoldingLeftBrake;
    private Rect dPadBrakeRightRect;
    public static bool isHoldingRightBrake;
    /// <summary>
    /// Rects the brake textures are drawn into. The left one equals dPadBrakeLeftRect; the right
    /// one sits one percent of the width further right than dPadBrakeRightRect.
    /// </summary>
    private Rect dPadBrakeBGLeftRect;
    private Rect dPadBrakeBGRightRect;
    private Rect dpadImageRect;
    private Rect dpadGaugeLeftRect;
    private Rect dpadGaugeRightRect;

    /// <summary>
    /// Rect the dodge prompt texture is drawn in. UpdateDodgeRect pulses it around oldDodgeAmmoRect
    /// each frame, and _SliderDodgeButton slides it off screen.
    /// </summary>
    private Rect dodgeAmmoRect;
    public static Rect DodgeAmmoRect
    {
        get
        {
            return staticScript.dodgeAmmoRect;
        }
        set
        {
            staticScript.dodgeAmmoRect = value;
        }
    }
    /// <summary>
    /// Resting copy of the dodge prompt rect saved by InitRects. The pulse scales from it and
    /// LaunchDodge restores dodgeAmmoRect from it before each new prompt.
    /// </summary>
    private Rect oldDodgeAmmoRect;
    /// <summary>
    /// Right and left halves of the resting dodge rect, used as the two click areas of the prompt;
    /// they do not follow the pulse or the slide.
    /// </summary>
    private Rect dodgeAmmoRight;
    public static Rect DodgeAmmoRight
    {
        get
        {
            return staticScript.dodgeAmmoRight;
        }
        set
        {
            staticScript.dodgeAmmoRight = value;
        }
    }

    private Rect dodgeAmmoLeft;
    public static Rect DodgeAmmoLeft
    {
        get
        {
            return staticScript.dodgeAmmoLeft;
        }
        set
        {
            staticScript.dodgeAmmoLeft = value;
        }
    }

    /// <summary>
    /// Top-right square icons, each 10% of the screen width: pause at 90% of the width and reset
    /// just left of it at 80%.
    /// </summary>
    private Rect pauseButtonRect;
    public static Rect PauseButtonRect
    {
        get
        {
            return staticScript.pauseButtonRect;
        }
        set
        {
            staticScript.pauseButtonRect = value;
        }
    }

    private Rect resetButtonRect;
    public static Rect ResetButtonRect
    {
        get
        {
            return staticScript.resetButtonRect;
        }
        set
        {
            staticScript.resetButtonRect = value;
        }
    }

    /// <summary>
    /// Pause menu rects: four equal buttons stacked inside pauseMenuRect, and the larger option
    /// menu box with its own controls below.
    /// </summary>
    private Rect optionMenuRect;
    private Rect pauseMenuRect;
    private Rect resumeButtonRect;
    private Rect optionButtonRect;
    private Rect restartButtonRect;
    private Rect quitButtonRect;

    /// <summary>
    /// Restart confirmation box with a centred question label and Yes and No buttons near its
    /// bottom.
    /// </summary>
    private Rect yesnoBGRect;
    private Rect yesButtonRect;
    private Rect yesnoLabelRect;
    private Rect noButtonRect;

    /// <summary>
    /// Option menu rows: BGM and SFX labels with their sliders, a divider line, the CONTROL label,
    /// three control tiles and Save and Cancel buttons with inset text rects.
    /// </summary>
    private Rect bgmLabelRect;
    private Rect bgmBarRect;
    private Rect bgmButtonRect;
    private Rect bgmOptionControlLabelRect;
    private Rect bgmLineRect;
    private Rect sfxLabelRect;
    private Rect sfxBarRect;
    private Rect sfxButtonRect;
    private Rect tiltControlOptionRect;
    private Rect buttonControlOptionRect;
    private Rect noButtonControlOptionRect;
    private Rect saveOptionButtonRect;
    private Rect cancelOptionButtonRect;
    private Rect saveOptionButtonTextRect;
    private Rect cancelOptionButtonTextRect;

    /// <summary>
    /// Single-image overlays (wrong way, final lap) and the rank number and glow; the Max and Min
    /// rects are the two ends of the grow-and-shrink animation, and curDrawRect is whichever rect
    /// LaunchDrawNoteNotify picked.
    /// </summary>
    private Rect wrongWayRect;
    private Rect timeRect;
    private Rect finalLapRect;
    private Rect numberRankRect;
    private Rect numberRankMaxRect;
    private Rect numberRankMinRect;
    private Rect curDrawRect;
    private Rect highlightCuDrawrect;
    private Rect highlightCuDrawMaxRect;
    private Rect highlightCuDrawMinRect;

    /// <summary>
    /// Row rects of the race result board and the grand prix board, one per car up to five.
    /// goldPosRect holds the start point of the flying gold icon for the first three rows only.
    /// </summary>
    private Rect[] rowMatchBGRect = new Rect[5];
    private Rect[] rowMatchGrandPrixRect = new Rect[5];
    private Rect[] goldPosRect = new Rect[3];

    /// <summary>
    /// Per-star rects: starStartRect is what DrawShowStar draws, and Update lerps it between
    /// starStartMinRect (its InitRects size) and starStartMaxRect (same centre, 20% of the screen
    /// width square).
    /// </summary>
    private Rect[] starStartMaxRect = new Rect[4];
    private Rect[] starStartMinRect = new Rect[4];
    private Rect[] starStartRect = new Rect[4];

    /// <summary>
    /// One avatar rect and one label rect per standings row, stacked down from rankRect.
    /// timeSinceLastRankChanges holds each row's seconds since its last rank change and is advanced
    /// in Update.
    /// </summary>
    private Rect[] imageStandingRects = new Rect[5];
    private Rect[] labelStandingRects = new Rect[5];
    private float[] timeSinceLastRankChanges = new float[5];

    /// <summary>
    /// Being-targeted warning: a square frame low in the middle of the screen and two arrows whose
    /// position is lerped between their near and far rects.
    /// </summary>
    private Rect beingTargetedFrameRect;
    private Rect leftTargetArrowFarRect;
    private Rect rightTargetArrowFarRect;
    private Rect leftTargetArrowNearRect;
    private Rect rightTargetArrowNearRect;

    private Rect tiltBtnRect;
    private Rect controlBtnRect;
    private Rect noControlBtnRect;

    /// <summary>
    /// When set, OnGUI first covers the whole screen with viewCamTex, before anything else is
    /// drawn.
    /// </summary>
    private bool _isViewingOtherPlayer;
    public static bool IsViewingOtherPlayer
    {
        get
        {
            return staticScript._isViewingOtherPlayer;
        }
        set
        {
            staticScript._isViewingOtherPlayer = value;
        }
    }

    /// <summary>
    /// Lotto box: a square icon under the HP bar with a background twice as wide behind it.
    /// </summary>
    private Rect lottoSkillRect;
    private Rect bgLottoSkillRect;
    /// <summary>
    /// For each modifier skill the outer rect is the click area and slot background, and the inner
    /// rect, 90% of modifierWidth and centred in it, holds the icon.
    /// </summary>
    private Rect dropSkillRect;
    private Rect dropSkillInnerRect;
    public static Rect DropSkillRect
    {
        get
        {
            return staticScript.dropSkillRect;
        }
        set
        {
            staticScript.dropSkillRect = value;
        }
    }

    private Rect homingSkillRect;
    private Rect homingSkillInnerRect;
    public static Rect HomingSkillRect
    {
        get
        {
            return staticScript.homingSkillRect;
        }
        set
        {
            staticScript.homingSkillRect = value;
        }
    }

    private Rect globalSkillRect;
    private Rect globalSkillInnerRect;
    public static Rect GlobalSkillRect
    {
        get
        {
            return staticScript.globalSkillRect;
        }
        set
        {
            staticScript.globalSkillRect = value;
        }
    }

    private Rect nitroSkillRect;
    private Rect nitroSkillInnerRect;
    public static Rect NitroSkillRect
    {
        get
        {
            return staticScript.nitroSkillRect;
        }
        set
        {
            staticScript.nitroSkillRect = value;
        }
    }

    /// <summary>
    /// Icon rect for the reflect ability near the bottom of the screen; InitRects copies it into
    /// globalShieldRect.
    /// </summary>
    private Rect reflectShieldRect;
    private Rect globalShieldRect;

    private Texture tutorialBGTex;
    private Texture tutorialNextTex;
    private Texture tutorialPrevTex;
    private Texture tutorialSkipTex;
    /// <summary>
    /// Five tutorial pages, Tutorial_1 to Tutorial_5 at indices 0 to 4; the array length bounds
    /// CurTutorial.
    /// </summary>
    private Texture[] tutorialsTex = new Texture[5];

    private Rect tutorialBGRect;
    private Rect tutorialRect;
    private Rect tutorialNextRect;
    private Rect tutorialPrevRect;
    private Rect tutorialSkipRect;

    /// <summary>
    /// While set on the Windows or OSX editor and player or web player platforms, Update only pages
    /// the tutorial with the arrow keys and returns before any other per-frame work.
    /// </summary>
    private bool hasDrawTutorial;
    public static bool HasDrawTutorial
    {
        get
        {
            return staticScript.hasDrawTutorial;
        }
        set
        {
            staticScript.hasDrawTutorial = value;
        }
    }

    private int curTutorial;
    public static int CurTutorial
    {
        get
        {
            return staticScript.curTutorial;
        }
        // The setter clamps into 0 to tutorialsTex.Length - 1, so with five pages setting -1
        // stores 0 and setting 7 stores 4; the arrow-key paging in Update relies on this instead
        // of checking bounds itself.
        set
        {
            if (value < 0)
            {
                staticScript.curTutorial = 0;
            }
            else if (value > staticScript.tutorialsTex.Length - 1)
            {
                staticScript.curTutorial = staticScript.tutorialsTex.Length - 1;
            }
            else
            {
                staticScript.curTutorial = value;
            }
        }
    }

    /// <summary>
    /// Button drawn on the score boards when FB.IsLoggedIn is false; a click calls
    /// FacebookManager.LoginFacebook.
    /// </summary>
    private Rect fbBGBtnRect;
    private Texture fbBGBtnTex;

    /// <summary>
    /// Label area for the deathmatch mode text, near the top-left corner and as large as the screen
    /// so the text never clips.
    /// </summary>
    private Rect deathmatchOnlineModeRect;

    private Texture starEmptyTex;
    private Texture starHighlightTex;

    private Texture bgrBlackTex;
    private Texture bgStarTex;
    private Texture pauseButtonTex;
    private Texture resetButtonTex;
    private Texture resetButtonHighlightTex;
    private Texture pauseButtonHighlightTex;
    private Texture optionMenuBGTex;
    private Texture pauseMenuBGTex;
    private Texture pauseMenuSoundBGTex;
    private Texture pauseMenuButtonTex;
    private Texture pauseMenuLongButtonTex;
    private Texture optionSaveButtonTex;
    private Texture optionCancelButtonTex;
    /// <summary>
    /// Public textures assigned in the inspector rather than loaded by InitTexs.
    /// </summary>
    public Texture manaBarBackTex;
    public Texture manaBarFrontTex;
    private Texture dpadTexLeftHighligh;
    private Texture dpadTexRightHighlight;
    /// <summary>
    /// Nineteen gauge frames: indices 0 to 17 load gauge_0 to gauge_17 and index 18 is the
    /// highlighted copy of frame 17. DrawUseSkillButton alternates 17 and 18 once a second while
    /// the skill is ready.
    /// </summary>
    private Texture[] gaugeTexes;
    private Texture skillButtonTex;
    private Texture skillTouchButtonTex;
    private Texture readySkillButtonTex;
    private Texture hpBarTex;
    private Texture hpHalfBarTex;
    private Texture hpLightBarTex;
    private Texture hpLightHalfBarTex;

    private Texture reflectShieldTex;
    private Texture reflectShieldGrayTex;
    private Texture nitroModifierTex;
    private Texture nitroModifierGrayTex;
    private Texture dropModifierTex;
    private Texture homingModifierTex;
    private Texture globalModifierTex;
    private Texture bgLottoModifierTex;
    private Texture dropHighLightModifierTex;
    private Texture homingHighLightModifierTex;
    private Texture globalHighLightModifierTex;

    private Texture rowMatchBG;
    private Texture resultMatchBG;
    private Texture scoreBG;
    private Texture wrongWayBG;
    private Texture crossOutTex;
    /// <summary>
    /// Indexed by control type: 0 loads Control-Buttons, 1 Control-Tilt and 2 Control-LR. The
    /// highlight array marks the selected type in the option menu.
    /// </summary>
    private Texture[] typeControllerTexs = new Texture[3];
    private Texture[] typeControllerHighlightTexs = new Texture[3];
    private Texture avatarBorderDead;
    private Texture avatarBorderHighlight;
    /// <summary>
    /// Avatar and border textures per car number 1 to 5, stored at index carNumber - 1.
    /// </summary>
    private Texture[] avatarsTex = new Texture[5];
    private Texture[] avatarBorder = new Texture[5];
    /// <summary>
    /// Backdrop for the full-screen waiting and reconnecting covers; assigned in the inspector.
    /// </summary>
    public Texture waitingForNetworkPlayerBG;
    /// <summary>
    /// Indices 0 to 2 are the three countdown images shown while raceStartDelay goes from 3 to 0,
    /// and index 3 is the race-mode start image shown from 0 to -1. circularRoundNumberTex is the
    /// ring spun over the numbers.
    /// </summary>
    public Texture[] countingNumberTexes;
    public Texture circularRoundNumberTex;
    public Texture killThemAllTex;
    private Texture dodgeAmmoTex;
    private Texture finalLapTex;

    // ------------------------- Rank -------------------------
    private Texture[] numbeRankTex = new Texture[3];
    /// <summary>
    /// Glow drawn rotating behind a rank number. curDrawTex is the texture chosen by
    /// LaunchDrawNoteNotify, drawn into curDrawRect by DrawFinalLapNotify.
    /// </summary>
    private Texture numberHighlightTex;
    private Texture curDrawTex;

    /// <summary>
    /// Index of the player car in GameModel.ResultCar, 0 for first place. It stays -1 until OnGUI
    /// first sees the match end and is then kept; only 0 to 2 get a rank badge and number image.
    /// </summary>
    private int rankOfPlayer = -1;

    /// <summary>
    /// End-sequence flags: wasShowRank turns true after the rank badge (or at once when there is
    /// none) and wasShowStar after the star animation. The star step waits for the first, and the
    /// boards wait for the second.
    /// </summary>
    private bool wasShowRank;
    public static bool WasShowRank
    {
        get
        {
            return staticScript.wasShowRank;
        }
        set
        {
            staticScript.wasShowRank = value;
        }
    }

    private bool wasShowStar;
    public static bool WasShowStar
    {
        get
        {
            return staticScript.wasShowStar;
        }
        set
        {
            staticScript.wasShowStar = value;
        }
    }

    /// <summary>
    /// Chooses between the blinking final-lap banner (false) and the rank number with rotating glow
    /// (true) in the flash block at the top of OnGUI.
    /// </summary>
    private bool isRankNotify;

    private Texture beingTargetedWhiteFrameTex;
    private Texture beingTargetedRedFrameTex;
    private Texture beingTargetedLeftArrowTex;
    private Texture beingTargetedRightArrowTex;
    private Texture dpadBrakeLeftTex;
    private Texture dpadBrakeRightTex;
    private Texture dpadBrakeLeftHighlightTex;
    private Texture dpadBrakeRightHighlightTex;
    private Texture dpadLeftBGTex;
    private Texture dpadRightBGTex;
    private Texture brakeControllerButtonTex;
    private Texture brakeHighlightControllderButtonTex;
    private Texture goldIconTex;

    private Texture bgIconModifierTex;

    private Texture bgmLineWhiteTex;
    private Texture bgmLineBlueTex;

    private Texture whileSolidTex;
    public Texture viewCamTex;

    private Texture hpBarBgNoButtonTex;
    private Texture hpBarNoButtonTex;

    /// <summary>
    /// hpBarNoButtonRect is the fill as drawn. hpBarTargetRect carries the width that matches
    /// current health, and hpBarBeforeChangeRect the fill as it was when health last changed;
    /// UpdateHPBar lerps between them.
    /// </summary>
    private Rect hpBarBgNoButtonRect;
    private Rect hpBarNoButtonRect;
    private Rect hpBarLabelRect;
    private Rect hpBarTargetRect;
    private Rect hpBarChangeRect;
    private Rect hpBarBeforeChangeRect;
    /// <summary>
    /// Fill width at full health, 95% of the bar background width; on a 1280 px wide screen the
    /// background is 384 px and this is 364.8 px.
    /// </summary>
    private float MaxHpBarWidth;
    /// <summary>
    /// Integer health seen on the previous DrawCurentUnitStatusNoButton call; a different value
    /// restarts the HP bar animation.
    /// </summary>
    private int lastHealth;

    /// <summary>
    /// Which board follows the result board: showHighscore selects the score board and
    /// showGrandPrixScoreBoard the grand prix board; with neither set the result board keeps being
    /// drawn.
    /// </summary>
    private bool showHighscore;
    private bool showGrandPrixScoreBoard;
    /// <summary>
    /// False while the grand prix board lists previous totals plus this map's award in finishing
    /// order; the first Next sets it and re-sorts the rows by overall grand prix rank.
    /// </summary>
    private bool isGrandRankUpdated;
    /// <summary>
    /// Read by OnGUI and DrawGrandPrixScoreBoard: while set, standings and the lotto box are
    /// hidden, the engine sound is not started, and a later Next on the grand prix board leaves the
    /// grand prix.
    /// </summary>
    private bool isShowAwardGrandPrix;
    public static bool IsShowAwardGrandPrix
    {
        get
        {
            return staticScript.isShowAwardGrandPrix;
        }
        set
        {
            staticScript.isShowAwardGrandPrix = value;
        }
    }
    /// <summary>
    /// While set, DrawGrandPrixScoreBoard draws nothing at all.
    /// </summary>
    private bool isSliderCameraGrandPrix;
    public static bool IsSliderCameraGrandPrix
    {
        get
        {
            return staticScript.isSliderCameraGrandPrix;
        }
        set
        {
            staticScript.isSliderCameraGrandPrix = value;
        }
    }

    /// <summary>
    /// Grand prix totals before this map, one per row in this map's finishing order, captured when
    /// Next is pressed on the result board.
    /// </summary>
    private List<int> lastGrandScores;
    /// <summary>
    /// Side ids indexed by 0-based rank, built by inverting arrays of 1-based rank per side; e.g.
    /// ranks {2, 1, 3} for sides 0, 1 and 2 give {1, 0, 2}.
    /// </summary>
    private int[] sortedSideByLastRank;
    /// <summary>
    /// Side id shown on each row of the grand prix board, first filled in finishing order and after
    /// the first Next in overall grand prix order.
    /// </summary>
    private int[] sortedSideByCurrentRank;
    public static int[] SortedSideByCurrentRank
    {
        get
        {
            return staticScript.sortedSideByCurrentRank;
        }
        set
        {
            staticScript.sortedSideByCurrentRank = value;
        }
    }
    private int[] sortedSideByGrandRank;

    /// <summary>
    /// Seconds left for the head of messagesNotification. The message and colour lists stay
    /// parallel, and AddNotifications keeps at most one entry in each.
    /// </summary>
    private float timeShowNotification;
    private List<string> messagesNotification = new List<string>();
    private List<Color> messageNotificationColors = new List<Color>();
    private Rect notificationRect;

    /// <summary>
    /// Index 0 is empty so a 0-based position i reads rankStrings[i + 1]; only five places have
    /// labels.
    /// </summary>
    private string[] rankStrings = new string[] { string.Empty, "1ST", "2ND", "3RD", "4TH", "5TH" };
    /// <summary>
    /// The same place labels wrapped in rich-text yellow colour tags.
    /// </summary>
    private string[] yellowRankStrings = new string[] { string.Empty, "<color=yellow>1ST</color>", "<color=yellow>2ND</color>", "<color=yellow>3RD</color>", "<color=yellow>4TH</color>", "<color=yellow>5TH</color>" };

    /// <summary>
    /// Divisors applied to resultMatchRect to size the result board cells with GUILayout. On a 1280
    /// px wide screen resultMatchRect is about 585 px tall, so resultRatioTitle 7.5 gives a title
    /// spacer about 78 px tall.
    /// </summary>
    public float resultRatio2Title = 9.6f;
    public float resultRatioTitle = 7.5f;
    public float resultRatioRowHeight = 9;
    public float resultRatioRowWidth = 6f;
    public float resultRatioNameRowWidth = 4f;
    public float resultRatioButtonWidth = 4;
    public float resultRatioButtonHeight = 6;
    public float resultRatioNameButtonWidth = 4f;
    public float resultRatioNumberWidth = 15;
    /// <summary>
    /// Divisor for the spacer between the rows and the buttons on all three boards; it is public
    /// with no initializer, so its value comes from the inspector.
    /// </summary>
    public float resultBetweenBoardButtonHeight;

    /// <summary>
    /// While true, that board's Next button is not drawn; this class only reads these flags, so
    /// they are set from outside.
    /// </summary>
    private bool clickNextResultButton;
    public static bool ClickNextResultButton
    {
        get
        {
            return staticScript.clickNextResultButton;
        }
        set
        {
            staticScript.clickNextResultButton = value;
        }
    }
    private bool clickNextScoreButton;
    public static bool ClickNextScoreButton
    {
        get
        {
            return staticScript.clickNextScoreButton;
        }
        set
        {
            staticScript.clickNextScoreButton = value;
        }
    }
    private bool clickNextGrandButton;
    public static bool ClickNextGrandButton
    {
        get
        {
            return staticScript.clickNextGrandButton;
        }
        set
        {
            staticScript.clickNextGrandButton = value;
        }
    }

    /// <summary>
    /// Divisors for the score board cells, used the same way as the result board's ratios.
    /// </summary>
    public float scoreRatio2Title = 10.2f;
    public float scoreRatioTitle = 7f;
    public float scoreRatioRowHeight = 9f;
    public float scoreRatioRowWidth = 3.1f;
    public float scoreRatioButtonWidth = 4f;
    public float scoreRatioButtonHeight = 7f;

    /// <summary>
    /// Divisors for the grand prix board cells, used the same way as the result board's ratios.
    /// </summary>
    public float grandRatio2Title = 10.2f;
    public float grandRatioTitle = 7f;
    public float grandRatioRowHeight = 9f;
    public float grandRatioRowWidth = 2.8f;
    public float grandRatioButtonWidth = 4f;
    public float grandRatioButtonHeight = 7f;

    /// <summary>
    /// True while the dodge prompt is on screen; Update pulses it and DrawDodgeButton draws it only
    /// while this holds.
    /// </summary>
    public static bool HaveDrawDodgeButton
    {
        get
        {
            return staticScript.haveDrawDodgeButton;
        }
        set
        {
            staticScript.haveDrawDodgeButton = value;
        }
    }
    /// <summary>
    /// Direction handed to LaunchDodge, kept while the prompt is up and reset to 0 by HideDodge.
    /// </summary>
    public static float AngleDir
    {
        get
        {
            return staticScript._angleDir;
        }
        set
        {
            staticScript._angleDir = value;
        }
    }

    public static bool HaveActiveDodgeButton
    {
        get
        {
            return staticScript.haveActiveDodgeButton;
        }
        set
        {
            staticScript.haveActiveDodgeButton = value;
        }
    }

    /// <summary>
    /// Id of the ammunition that raised the current dodge prompt; -1 until the first prompt.
    /// </summary>
    public static int LastestUniqueAmmoID
    {
        get
        {
            return staticScript.lastestUniqueAmmoID;
        }
        set
        {
            staticScript.lastestUniqueAmmoID = value;
        }
    }
    private int lastestUniqueAmmoID = -1;

    /// <summary>
    /// Callback stored by LaunchDodge and cleared to null by HideDodge.
    /// </summary>
    public static CallBackComplete CallBack
    {
        get
        {
            return staticScript._callBack;
        }
        set
        {
            staticScript._callBack = value;
        }
    }

    /// <summary>
    /// True while the player car holds at least one nitro; when false, OnGUI shows the refill
    /// countdown instead if the car auto-fills nitro.
    /// </summary>
    public static bool HaveDrawNitroButton
    {
        get
        {
            return (GameModel.PlayerCar.NitroNo > 0);
        }
    }

    /// <summary>
    /// These initializers read Screen when the component is created, but InitRects overwrites both
    /// widths for the chosen control layout.
    /// </summary>
    private float useMainSkillWidth = Screen.width * 0.15f;
    private float modifierWidth = Screen.width * 0.075f;

    /// <summary>
    /// Set by HaveDrawModifierButton. A modifier button is drawn only if its flag is set and the
    /// player car also owns that skill form.
    /// </summary>
    private bool haveDrop;
    private bool haveHoming;
    private bool haveGlobal;
    /// <summary>
    /// Set once by OnGUI when it first sees the match end; that same pass plays the end-of-match
    /// voice clip, so the clip plays exactly once.
    /// </summary>
    private bool _wasEndGame = false;
    public static bool WasEndGame
    {
        get
        {
            return staticScript._wasEndGame;
        }
        set
        {
            staticScript._wasEndGame = value;
        }
    }

    /// <summary>
    /// White tints with falling alpha, assigned to GUI.color to dim textures and then reset to
    /// defaultColor.
    /// </summary>
    private Color defaultColor = new Color(1f, 1f, 1f, 1f);
    private Color opacity80Color = new Color(1f, 1f, 1f, 0.8f);
    private Color opacity60Color = new Color(1f, 1f, 1f, 0.6f);
    private Color opacity40Color = new Color(1f, 1f, 1f, 0.4f);
    private Color opacity20Color = new Color(1f, 1f, 1f, 0.2f);

    private bool haveDrawDodgeButton;
    private float _angleDir;
    private bool haveActiveDodgeButton;
    private CallBackComplete _callBack;

    /// <summary>
    /// Styles built once by InitStyle and reused on every GUI event.
    /// </summary>
    private GUIStyle buttonResultStyle;
    private GUIStyle buttonScoreStyle;
    private GUIStyle resultTitleBoxStyle;
    private GUIStyle resultMatchBoxStyle;
    private GUIStyle resultMatchBoxPlayerStyle;
    private GUIStyle rankTextStyle;

    private GUIStyle deathmatchModeStyle;

    private GUIStyle lapTextStyle;
    private GUIStyle hpLabelStyle;
    private GUIStyle timeTextStyle;
    private GUIStyle timeText2Style;

    private GUIStyle horizontalSliderStyle;
    private GUIStyle horizontalSliderThumbStyle;
    private GUIStyle saveCancelBtnStyle;

    private GUIStyle countdownTimeLabelStyle;
    private GUIStyle optionLabelStyle;
    private GUIStyle yesNoLabelStyle;

    private GUIStyle msStyle;

    /// <summary>
    /// While set, OnGUI overlays solid white at PowerBlindValue alpha; Update lowers BlindCountDown
    /// by frame time and clears this flag once it reaches 0 or less.
    /// </summary>
    private bool _hasDrawBlind;
    public static bool HasDrawBlind
    {
        get
        {
            return staticScript._hasDrawBlind;
        }
        set
        {
            staticScript._hasDrawBlind = value;
        }
    }
    private float _powerBlindValue = 1;
    public static float PowerBlindValue
    {
        get
        {
            return staticScript._powerBlindValue;
        }
        set
        {
            staticScript._powerBlindValue = value;
        }
    }

    /// <summary>
    /// Cycles from 1 down to 0 during the final-lap flash: the banner draws while it is above 0.5
    /// and is hidden below, then it resets to 1, so the banner shows half the time.
    /// </summary>
    private float timeBetweenFlash = 1;
    private float _blindCountDown;
    public static float BlindCountDown
    {
        get
        {
            return staticScript._blindCountDown;
        }
        set
        {
            staticScript._blindCountDown = value;
        }
    }

    /// <summary>
    /// Seconds DrawShowStar keeps drawing; LaunchShowStar sets it to 2 per star plus 5, and OnGUI
    /// counts it down.
    /// </summary>
    public float showStarTime;
    /// <summary>
    /// Seconds left of the banner or rank flash; LaunchDrawNoteNotify sets it to 3 and OnGUI counts
    /// it down.
    /// </summary>
    public float finalLapFlashTime;

    /// <summary>
    /// Countdown state: StartCounting sets this and clears wasCompleteCount; FixedUpdate swaps them
    /// once raceStartDelay falls below -1.
    /// </summary>
    private bool isStartedCounting;
    public static bool IsStartedCounting
    {
        get
        {
            // Returns false before Awake so callers can poll it safely at scene load.
            if (staticScript == null) return false;
            return staticScript.isStartedCounting;
        }
    }
    private bool wasCompleteCount;
    public static bool WasCompleteCount
    {
        get
        {
            if (staticScript == null) return false;
            return staticScript.wasCompleteCount;
        }
        set
        {
            staticScript.wasCompleteCount = value;
        }
    }

    /// <summary>
    /// Ammunition currently homing on the player. While it is set, OnGUI draws the flashing frame
    /// and the closing arrows, and TargetHitCountdown is the incoming time at which the arrows sit
    /// farthest apart.
    /// </summary>
    private BaseAmmunition _targetingAmmunition;
    public static BaseAmmunition TargetingAmmunition
    {
        get
        {
            return staticScript._targetingAmmunition;
        }
        set
        {
            staticScript._targetingAmmunition = value;
        }
    }
    private float _targetHitCountdown;
    public static float TargetHitCountdown
    {
        get
        {
            return staticScript._targetHitCountdown;
        }
        set
        {
            staticScript._targetHitCountdown = value;
        }
    }

    /// <summary>
    /// Seconds to race start, reset to 8 by StartCounting and lowered in FixedUpdate: engine sound
    /// when it crosses 4, "go" sound at 3, number images from 3 to 0, race start at 0 and the start
    /// image until -1.
    /// </summary>
    private float raceStartDelay = 8f;
    /// <summary>
    /// Accumulates frame time for the being-targeted frame, which swaps between white and red every
    /// beingTargetFrameColorInterval seconds.
    /// </summary>
    private float timeSinceLastChangeFrameColor;
    private float beingTargetFrameColorInterval = 0.3f;
    private bool isWhiteTex = true;
    /// <summary>
    /// Set from outside while the player presses a pad; DrawDPad and OnGUI then draw the
    /// highlighted pad texture.
    /// </summary>
    private bool isDrawingDpadLeft;
    public static bool IsDrawingDpadLeft
    {
        get
        {
            return staticScript.isDrawingDpadLeft;
        }
        set
        {
            staticScript.isDrawingDpadLeft = value;
        }
    }
    private bool isDrawingDpadRight;
    public static bool IsDrawingDpadRight
    {
        get
        {
            return staticScript.isDrawingDpadRight;
        }
        set
        {
            staticScript.isDrawingDpadRight = value;
        }
    }

    /// <summary>
    /// Counts 2 s down in FixedUpdate: during the first second the rank number and glow grow to
    /// their max rects, during the second they shrink back.
    /// </summary>
    private float timeResizeRank;
    /// <summary>
    /// After a click the reset or pause icon shows its highlight texture for 0.25 s, timed down in
    /// Update.
    /// </summary>
    private float highlightResetButtonCountdown;
    private bool hasHightlightResetButton;
    private float highlightPauseButtonCountdown;
    private bool hasHightlightPauseButton;
    /// <summary>
    /// Set at the end of InitRects; the getter returns false before Awake.
    /// </summary>
    private bool wasInitRects;
    public static bool WasInitRects
    {
        get
        {
            if (staticScript != null)
                return staticScript.wasInitRects;
            else return false;
        }
        set
        {
            staticScript.wasInitRects = value;
        }
    }

    private float toRight;
    private float todown;
    private float widthIncrease;
    private float heightIncrease;
    /// <summary>
    /// In multiplayer, seconds to wait for the countdown to begin before Update disconnects; the
    /// counter holds the time waited so far and is zeroed in Start and on timeout.
    /// </summary>
    private float timeoutWaittingOtherCopponent = 30;
    private float timeoutWaittingOtherCopponentCounter;

    /// <summary>
    /// Rotation in degrees for the glow behind a rank number and for the ring over the countdown
    /// numbers.
    /// </summary>
    private float angleRotateHighligh;
    private float angleRotateNumber;
    /// <summary>
    /// Delay between wasShowStar and the first board, counted down in FixedUpdate; the boards draw
    /// once it reaches 0.
    /// </summary>
    public float timeShowFinishBoardCountdown = 3.0f;

    private GUIStyle styleTimeTexSkin;

    /// <summary>
    /// Gold transfer on the result board: goldWin is the award, goldDisplay what is still to move,
    /// goldReward what has arrived, all counted in steps of 10.
    /// </summary>
    private string namePlayer;
    private int rankPlayer;
    private int goldWin;
    private int goldDisplay;
    private int goldReward;
    private GameObject goldRewardObj;
    /// <summary>
    /// Transfer timing: launchMoveGoldCountdown delays the start by 1 s, moveGoldCountdownTime is
    /// the remaining transfer time and moveGoldLastChangeTime the countdown value at the last icon
    /// launch.
    /// </summary>
    private float launchMoveGoldCountdown;
    private float moveGoldCountdownTime;
    private float moveGoldLastChangeTime;
    private bool wasLaunchMoveGold;
    private bool wasMoveGold;
    /// <summary>
    /// Makes DrawResultMatch read rankPlayer only on its first call of a match.
    /// </summary>
    private bool firstShowResult = true;
    /// <summary>
    /// Row index of side 0 on the grand prix board, kept by DrawGrandPrixScoreBoard; -1 until then.
    /// </summary>
    private int rankGrandprix = -1;
    /// <summary>
    /// Toggles every second while the skill is ready, switching the gauge overlay between frames 17
    /// and 18.
    /// </summary>
    private bool _isHighLight;
    private float _timeDisplayHightlight = 1f;
    /// <summary>
    /// True while the looping "warning" clip started by DrawDodgeButton is playing.
    /// </summary>
    private bool isPlayWarning;
    /// <summary>
    /// Cars listed by DrawStanding on the current GUI event: ResultCar after the match ends,
    /// RankCars before.
    /// </summary>
    private List<Car> _standingCar = new List<Car>();

    /// <summary>
    /// Publishes this instance first, so other scripts' Start methods can use the static
    /// properties. Outside a race test it also instantiates Common.gameModelPrefab.
    /// </summary>
    void Awake()
    {
        staticScript = this;
        voiceActorIndex = UnityEngine.Random.Range(0, 2);
        if (!GameManager.IsInRaceTest)
        {
            GameObject.Instantiate(Resources.Load(Common.gameModelPrefab));
        }
    }

    /// <summary>
    /// Order matters: InitRects must run before InitStyle, which sizes rank text from
    /// labelStandingRects[0] and the HP label from hpBarLabelRect, and InitTexs runs to completion
    /// before the effect pools start. A race test uses the layout for control type 0.
    /// </summary>
    IEnumerator Start()
    {
        timeoutWaittingOtherCopponentCounter = 0;
        if (!GameManager.IsInRaceTest)
        {
            InitRects(InputManager.ControlType);
        }
        else
        {
            InitRects(0);
        }
        InitStyle();
        yield return StartCoroutine(InitTexs());
        StartCoroutine(CreateAmmoPool());
    }

    /// <summary>
    /// Creates pooled effects 20 units below the origin, with a frame yield after most creations so
    /// the cost is spread over many frames instead of one; each loop count sets how many times a
    /// kind is created.
    /// </summary>
    IEnumerator CreateAmmoPool()
    {
        EffectManager.CreateEffectPool(GraphicalEffect.BigLandMine, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        EffectManager.CreateEffectPool(GraphicalEffect.CannonBall, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        EffectManager.CreateEffectPool(GraphicalEffect.JumpingCannonBall, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        EffectManager.CreateEffectPool(GraphicalEffect.FireBreath, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        EffectManager.CreateEffectPool(GraphicalEffect.FireBreathFX, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.GlobalCannonBall, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        EffectManager.CreateEffectPool(GraphicalEffect.Laze, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.LazeHoming, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        EffectManager.CreateEffectPool(GraphicalEffect.BigRocket, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < 3; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.MiniRocket, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        EffectManager.CreateEffectPool(GraphicalEffect.WeaponsBarrel, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.RocketHoming, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < 3; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.RocketHomingSmall, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        EffectManager.CreateEffectPool(GraphicalEffect.JumpingMultyCannonBall, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();
        EffectManager.CreateEffectPool(GraphicalEffect.IceBreath, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();
        EffectManager.CreateEffectPool(GraphicalEffect.IceSheet, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();
        EffectManager.CreateEffectPool(GraphicalEffect.SnowBall, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();
        EffectManager.CreateEffectPool(GraphicalEffect.GlobalCold, Vector3.down * 20, 0);
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.SingleHelixBase, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < 5; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.HitByCannonBall, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();

        }

        for (int i = 0; i < 5; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.HugeExplosion, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();

        }

        for (int i = 0; i < 5; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.GunSplashFX, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();

        }

        for (int i = 0; i < 20; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.AmmoGun, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();

        }

        for (int i = 0; i < 5; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.MissExplosion, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        // This loop and the PickupGoldHit loop create two effects before each yield.
        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.LazeBurn, Vector3.down * 20, 0);
            EffectManager.CreateEffectPool(GraphicalEffect.Burn, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        // Only map id 5 gets SandSplash pools.
        if (GameManager.CurrentMapID == 5)
        {
            for (int i = 0; i < 5; i++)
            {
                EffectManager.CreateEffectPool(GraphicalEffect.SandSplash, Vector3.down * 20, 0);
                yield return new WaitForEndOfFrame();
            }
        }

        EffectManager.CreateEffectPool(GraphicalEffect.PumkinItemHit, Vector3.down * 20, 0);

        // A second batch of ten AmmoGun, so AmmoGun is created thirty times in all.
        for (int i = 0; i < 10; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.AmmoGun, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < 5; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.ModifierBoxHit, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < 4; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.PickupGoldHit, Vector3.down * 20, 0);
            EffectManager.CreateEffectPool(GraphicalEffect.PumkinItemHit, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < 20; i++)
        {
            EffectManager.CreateEffectPool(GraphicalEffect.SparksGun, Vector3.down * 20, 0);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Loads HUD textures from Resources with yields between groups, so each texture stays null
    /// until its step has run. A missing asset or one of another type yields null through the as
    /// cast.
    /// </summary>
    IEnumerator InitTexs()
    {
        bgrBlackTex = Resources.Load("Textures/GUI v2/MainMenu/boxes/bgr_black") as Texture;

        pauseButtonTex = Resources.Load("Textures/Ingame/pause_button") as Texture;
        resetButtonTex = Resources.Load("Textures/Ingame/reset_button") as Texture;
        resetButtonHighlightTex = Resources.Load("Textures/Ingame/ico_reload_hover") as Texture;
        pauseButtonHighlightTex = Resources.Load("Textures/Ingame/ico_pause_hover") as Texture;

        yield return new WaitForEndOfFrame();

        reflectShieldTex = Resources.Load("Textures/Ingame/reflect_shield_icon") as Texture;
        reflectShieldGrayTex = Resources.Load("Textures/Ingame/reflect_shield_gray_icon") as Texture;
        nitroModifierTex = Resources.Load("Textures/nitro_modifier") as Texture;
        nitroModifierGrayTex = Resources.Load("Textures/nitro_modifier_gray") as Texture;
        dropModifierTex = Resources.Load("Textures/drop_modifier") as Texture;
        homingModifierTex = Resources.Load("Textures/homing_modifier") as Texture;
        globalModifierTex = Resources.Load("Textures/global_modifier") as Texture;

        yield return new WaitForSeconds(0.2f);
        dropHighLightModifierTex = Resources.Load("Textures/drop_modifier_highlight") as Texture;
        homingHighLightModifierTex = Resources.Load("Textures/homing_modifier_highlight") as Texture;
        globalHighLightModifierTex = Resources.Load("Textures/global_modifier_highlight") as Texture;

        yield return new WaitForSeconds(0.2f);
        bgLottoModifierTex = Resources.Load("Textures/box_item") as Texture;

        yield return new WaitForEndOfFrame();
        dpadTexLeftHighligh = Resources.Load("Textures/Ingame/dkhien_L_highlight") as Texture;
        dpadTexRightHighlight = Resources.Load("Textures/Ingame/dkhien_R_highlight") as Texture;

        yield return new WaitForEndOfFrame();

        // The array has 19 slots: the loop fills 0 to 17, waiting a frame before and after each
        // load, and slot 18 takes the highlighted frame.
        gaugeTexes = new Texture[19];
        for (int i = 0; i < 18; i++)
        {
            yield return new WaitForEndOfFrame();
            int imageIndex = i;
            gaugeTexes[i] = Resources.Load("Textures/Ingame/gauge_" + imageIndex) as Texture;
            yield return new WaitForEndOfFrame();
        }
        gaugeTexes[18] = Resources.Load("Textures/Ingame/gauge_17_highlight") as Texture;

        yield return new WaitForEndOfFrame();
        skillButtonTex = Resources.Load("Textures/Ingame/skill_button") as Texture;
        skillTouchButtonTex = Resources.Load("Textures/Ingame/skill_touch_button") as Texture;

        yield return new WaitForEndOfFrame();
        readySkillButtonTex = Resources.Load("Textures/Ingame/blur_button_skill") as Texture;

        yield return new WaitForEndOfFrame();
        hpBarTex = Resources.Load("Textures/Ingame/hp_bar") as Texture;
        yield return new WaitForEndOfFrame();
        hpHalfBarTex = Resources.Load("Textures/Ingame/hp_half_bar") as Texture;
        yield return new WaitForEndOfFrame();
        hpLightBarTex = Resources.Load("Textures/Ingame/hp_light_bar") as Texture;
        yield return new WaitForEndOfFrame();
        hpLightHalfBarTex = Resources.Load("Textures/Ingame/hp_light_half_bar") as Texture;

        yield return new WaitForEndOfFrame();

        pauseMenuBGTex = Resources.Load("Textures/Ingame/PauseMenu/BG_pause") as Texture;
        optionMenuBGTex = Resources.Load("Textures/GUI v2/MainMenu/boxes/bgr_account_setting_store_bar") as Texture;
        yield return new WaitForEndOfFrame();
        pauseMenuSoundBGTex = Resources.Load("Textures/Ingame/PauseMenu/BG_Sound_Option") as Texture;

        yield return new WaitForEndOfFrame();
        pauseMenuButtonTex = Resources.Load("Textures/GUI v2/MainMenu/bgr_button_small") as Texture;

        yield return new WaitForEndOfFrame();
        pauseMenuLongButtonTex = Resources.Load("Textures/GUI v2/MainMenu/bgr_button_large") as Texture;

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();
        optionSaveButtonTex = Resources.Load("Textures/Ingame/PauseMenu/save_normal") as Texture;

        yield return new WaitForEndOfFrame();
        optionCancelButtonTex = Resources.Load("Textures/Ingame/PauseMenu/cancel_normal") as Texture;

        yield return new WaitForEndOfFrame();
        resultMatchBG = Resources.Load("Textures/Achievements/icon_achievement_4") as Texture;

        yield return new WaitForEndOfFrame();
        scoreBG = Resources.Load("Textures/Achievements/icon_achievement_4") as Texture;

        yield return new WaitForEndOfFrame();
        wrongWayBG = Resources.Load("Textures/wrong-way") as Texture;

        yield return new WaitForEndOfFrame();
        crossOutTex = Resources.Load("Textures/Ingame/cross_out") as Texture;


        yield return new WaitForEndOfFrame();

        // Loads 1a/1b to 5a/5b into indices 0 to 4, one pair per frame.
        for (int i = 0; i < avatarsTex.Length; i++)
        {
            avatarsTex[i] = Resources.Load("Textures/icons/tanksGUI/" + (i + 1) + "a") as Texture;
            avatarBorder[i] = Resources.Load("Textures/icons/tanksGUI/" + (i + 1) + "b") as Texture;
            yield return new WaitForEndOfFrame();
        }

        avatarBorderDead = Resources.Load("Textures/icons/bgr_character_in_gameplay_dead") as Texture;
        avatarBorderHighlight = Resources.Load("Textures/icons/bgr_character_in_gameplay_user") as Texture;

        dodgeAmmoTex = Resources.Load("Textures/dodgeAmmo") as Texture;

        yield return new WaitForEndOfFrame();
        // Tutorial_1 to Tutorial_5 go into indices 0 to 4 within one frame.
        for (int i = 0; i < tutorialsTex.Length; i++)
        {
            tutorialsTex[i] = Resources.Load("Textures/Ingame/Help/Tutorial_" + (i + 1)) as Texture;
        }
        yield return new WaitForEndOfFrame();
        tutorialBGTex = Resources.Load("Textures/Ingame/Help/Tutorial_BG") as Texture;
        tutorialNextTex = Resources.Load("Textures/Ingame/Help/Tutorial_right") as Texture;
        tutorialPrevTex = Resources.Load("Textures/Ingame/Help/Tutorial_left") as Texture;
        tutorialSkipTex = Resources.Load("Textures/Ingame/Help/Tutorial_skip") as Texture;

        yield return new WaitForEndOfFrame();
        finalLapTex = Resources.Load("Textures/Ingame/final_lap") as Texture;

        // Three rank number images at indices 0 to 2, one per top-three place.
        for (int i = 0; i < numbeRankTex.Length; i++)
        {
            numbeRankTex[i] = Resources.Load("Textures/Ingame/vong" + (i + 1)) as Texture;
        }

        yield return new WaitForEndOfFrame();
        numberHighlightTex = Resources.Load("Textures/Ingame/haoquangpopup") as Texture;
        beingTargetedWhiteFrameTex = Resources.Load("Textures/Ingame/taget_white") as Texture;

        yield return new WaitForEndOfFrame();
        beingTargetedRedFrameTex = Resources.Load("Textures/Ingame/taget_red") as Texture;

        yield return new WaitForEndOfFrame();
        beingTargetedRightArrowTex = Resources.Load("Textures/Ingame/taget_arrol_r") as Texture;

        yield return new WaitForEndOfFrame();
        beingTargetedLeftArrowTex = Resources.Load("Textures/Ingame/taget_arrol_l") as Texture;

        yield return new WaitForEndOfFrame();

        hpBarBgNoButtonTex = Resources.Load("Textures/Ingame/bloodbar01") as Texture;
        hpBarNoButtonTex = Resources.Load("Textures/Ingame/bloodbar02") as Texture;

        dpadBrakeLeftTex = Resources.Load("Textures/Ingame/phanh_L") as Texture;
        dpadBrakeRightTex = Resources.Load("Textures/Ingame/phanh_R") as Texture;
        dpadBrakeLeftHighlightTex = Resources.Load("Textures/Ingame/phanh_L_highlight") as Texture;
        dpadBrakeRightHighlightTex = Resources.Load("Textures/Ingame/phanh_R_highlight") as Texture;

        dpadLeftBGTex = Resources.Load("Textures/Ingame/dkhien_L") as Texture;
        dpadRightBGTex = Resources.Load("Textures/Ingame/dkhien_R") as Texture;

        yield return new WaitForEndOfFrame();
        typeControllerTexs[0] = Resources.Load("Textures/MainMenu/box/Control-Buttons") as Texture;
        typeControllerTexs[1] = Resources.Load("Textures/MainMenu/box/Control-Tilt") as Texture;
        typeControllerTexs[2] = Resources.Load("Textures/MainMenu/box/Control-LR") as Texture;

        yield return new WaitForEndOfFrame();
        typeControllerHighlightTexs[0] = Resources.Load("Textures/MainMenu/box/Control-Buttons_highlight") as Texture;
        typeControllerHighlightTexs[1] = Resources.Load("Textures/MainMenu/box/Control-Tilt_highlight") as Texture;
        typeControllerHighlightTexs[2] = Resources.Load("Textures/MainMenu/box/Control-LR_highlight") as Texture;

        yield return new WaitForEndOfFrame();
        starEmptyTex = Resources.Load("Textures/GUI/Gif/Star/1") as Texture;
        starHighlightTex = Resources.Load("Textures/GUI/Gif/Star/15") as Texture;

        yield return new WaitForEndOfFrame();
        bgStarTex = Resources.Load("Textures/Ingame/ranking_medal") as Texture;

        rowMatchBG = Resources.Load("Textures/mpBorder") as Texture;
        goldIconTex = Resources.Load("Textures/gold") as Texture;

        yield return new WaitForEndOfFrame();
        fbBGBtnTex = Resources.Load("Textures/Facebook_Button") as Texture;

        yield return new WaitForEndOfFrame();
        bgIconModifierTex = Resources.Load("Textures/bgr_slot_item") as Texture;

        yield return new WaitForEndOfFrame();
        bgmLineWhiteTex = Resources.Load("Textures/GUI v2/MainMenu/progressbarmap_bg") as Texture;

        yield return new WaitForEndOfFrame();
        brakeControllerButtonTex = Resources.Load("Textures/Ingame/ico_phanh") as Texture;
        brakeHighlightControllderButtonTex = Resources.Load("Textures/Ingame/ico_phanh_active") as Texture;

        yield return new WaitForEndOfFrame();
        whileSolidTex = Resources.Load("Textures/white_solid") as Texture;
    }

    #region Init rects

    /// <summary>
    /// Rebuilds every HUD rect from the current screen size for a control type; called from Start
    /// and again on option Save. Sizes are fractions of Screen.width or Screen.height, and images
    /// with a fixed aspect derive one side from the other by a texture size ratio such as 256/134.
    /// It also sets CameraControl.SmoothFollowScript.distance for the chosen layout and finishes by
    /// setting wasInitRects.
    /// </summary>
    public void InitRects(int typeControler)
    {
        fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);

        // On a 1280 x 720 screen the base is 180 px: countingRect becomes a 180 px square at (550,
        // 180), and goCountingRect is about 344 px wide by 180 tall at (468, 180), sharing the
        // same centre line.
        float tempRankingTextWidth = Screen.height / 4.0f;
        float tempRankingTextHeight = tempRankingTextWidth * 256 / 134;
        countingRect = new Rect(Screen.width / 2f - tempRankingTextWidth / 2, Screen.height / 2f - tempRankingTextWidth, tempRankingTextWidth, tempRankingTextWidth);
        goCountingRect = new Rect(Screen.width / 2f - tempRankingTextHeight / 2, Screen.height / 2f - tempRankingTextWidth, tempRankingTextHeight, tempRankingTextWidth);

        // Half the screen wide with a 143/512 aspect, centred horizontally, its bottom edge at
        // mid-height.
        killThemAllRect.width = Screen.width * 0.5f;
        killThemAllRect.height = killThemAllRect.width * 143 / 512;
        killThemAllRect.x = (Screen.width - killThemAllRect.width) / 2;
        killThemAllRect.y = Screen.height / 2f - killThemAllRect.height;

        // The mana bar back sits at the top right; the front starts 0.5% of the width further in
        // and at zero width.
        manaBarBackRect = new Rect(Screen.width * 0.54f, Screen.height * 0.04f, Screen.width * 0.42f, Screen.height * 0.07f);
        manaBarFrontRect = new Rect(Screen.width * 0.545f, Screen.height * 0.047f, 0, Screen.height * 0.05f);
        fullManaBarWidth = Screen.width * 0.41f;
        deathmatchOnlineModeRect = new Rect(Screen.width * 0.02f, Screen.height * 0.05f, Screen.width, Screen.height);

        // Each standings avatar is 8.5% of the screen height square, 61.2 px on a 720 px tall
        // screen; rows start at 30% of the height, or at 20% in deathmatch.
        float widthOfRank = Screen.height * 0.085f;
        float heightOfRank = widthOfRank;
        rankRect = new Rect(Screen.width * 0.02f, Screen.height * 0.3f, heightOfRank, widthOfRank);
        if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
        {
            rankRect.y = Screen.height * 0.2f;
        }

        // Row i sits i avatar heights below the first, and its label starts at the avatar's right
        // edge, an eighth of a row lower.
        for (int i = 0; i < imageStandingRects.Length; i++)
        {
            imageStandingRects[i] = new Rect(rankRect.x, rankRect.y + rankRect.height * i, rankRect.width, rankRect.height);
            labelStandingRects[i] = new Rect(imageStandingRects[i].x + imageStandingRects[i].width, imageStandingRects[i].y + imageStandingRects[i].height / 8, rankRect.width, rankRect.height);
        }

        float middleDrawTexWidth = Screen.width * 0.05f;

        // The result board is 60% of the width with a 512/807 aspect, centred horizontally and
        // placed at 1/2.5 of the spare height: 768 x 487.2 px at (256, 93.1) on 1280 x 720.
        // resultMatchRect extends it 20% downward as the GUILayout area.
        float tempWidth = Screen.width * 0.6f;
        float tempHeight = tempWidth * 512 / 807;
        resultMatchTexRect = new Rect((Screen.width - tempWidth) / 2, (Screen.height - tempHeight) / 2.5f, tempWidth, tempHeight);
        resultMatchRect = new Rect(resultMatchTexRect.x, resultMatchTexRect.y, resultMatchTexRect.width, resultMatchTexRect.height * 1.2f);

        float padingContentScoreBoardRaceY = resultMatchTexRect.height * 0.275f;
        float marginYRowRace = resultMatchTexRect.height * 0.02f;
        float widthRowRace = resultMatchTexRect.width * 0.83f;
        float heightRowRace = resultMatchTexRect.height * 0.09f;

        float padingContentScoreBoardGrandY = resultMatchTexRect.height * 0.255f;
        float marginYRowGrand = resultMatchTexRect.height * 0.0425f;
        float widthRowGrand = resultMatchTexRect.width * 0.89f;
        float heightRowGrand = resultMatchTexRect.height * 0.1f;

        // Race rows start 27.5% down the board, each 9% of its height with 2% gaps; grand prix
        // rows start 25.5% down, each 10% tall with 4.25% gaps and slightly wider.
        for (int i = 0; i < rowMatchBGRect.Length; i++)
        {
            rowMatchBGRect[i] = new Rect(resultMatchTexRect.x + resultMatchTexRect.width * 0.1f, resultMatchTexRect.y + padingContentScoreBoardRaceY + heightRowRace * i + marginYRowRace * i, widthRowRace, heightRowRace);
            rowMatchGrandPrixRect[i] = new Rect(resultMatchTexRect.x + resultMatchTexRect.width * 0.065f, resultMatchTexRect.y + padingContentScoreBoardGrandY + heightRowGrand * i + marginYRowGrand * i, widthRowGrand, heightRowGrand);
        }

        // The gold icon is a square as tall as a result row, placed 60% across the row and centred
        // on it vertically.
        float heightGold = rowMatchBGRect[0].height;
        float widthGold = heightGold;

        for (int i = 0; i < goldPosRect.Length; i++)
        {
            goldPosRect[i] = new Rect(rowMatchBGRect[i].x + rowMatchBGRect[i].width * 0.6f, rowMatchBGRect[i].center.y - heightGold / 2f, widthGold, heightGold);
        }

        // Control type 2 on versions above 102 gets a centred bottom skill button with modifiers
        // on both sides and large touch pads; every other case uses the bottom-right cluster and
        // small pads.
        if (typeControler == 2 && GameManager.CurrentVersion > 102)
        {
            useMainSkillWidth = Screen.width * 0.1f;
            modifierWidth = Screen.width * 0.07f;

            CameraControl.SmoothFollowScript.distance = 5f;

            useMainSkillRect = new Rect((Screen.width - useMainSkillWidth) / 2, Screen.height - useMainSkillWidth, useMainSkillWidth, useMainSkillWidth);

            skillGroupRect = new Rect((Screen.width - useMainSkillWidth) / 2, Screen.height - useMainSkillWidth, useMainSkillWidth, useMainSkillWidth);
            skillGaugeRect = new Rect((Screen.width - useMainSkillWidth) / 2, Screen.height - useMainSkillWidth, useMainSkillWidth, useMainSkillWidth);

            // Pads span the left and right 40% of the width over the top 80% of the height.
            dPadLeftRect = new Rect(Screen.width * 0f, Screen.height * 0.0f, Screen.width * 0.4f, Screen.height * 0.8f);
            dPadRightRect = new Rect(Screen.width * 0.6f, Screen.height * 0.0f, Screen.width * 0.4f, Screen.height * 0.8f);

            // Drop and homing sit left of the skill button, 2.1 and 1.05 modifier widths before
            // its left edge; global and nitro sit right of it, 0.05 and 1.1 widths past its right
            // edge.
            dropSkillRect = new Rect(useMainSkillRect.x - modifierWidth * 2.1f, Screen.height - modifierWidth, modifierWidth, modifierWidth);
            homingSkillRect = new Rect(useMainSkillRect.x - modifierWidth * 1.05f, Screen.height - modifierWidth, modifierWidth, modifierWidth);
            globalSkillRect = new Rect(useMainSkillRect.x + useMainSkillRect.width + modifierWidth * 0.05f, Screen.height - modifierWidth, modifierWidth, modifierWidth);
            nitroSkillRect = new Rect(useMainSkillRect.x + useMainSkillRect.width + modifierWidth * 1.1f, Screen.height - modifierWidth, modifierWidth, modifierWidth);

            // The nitro icon is 90% of its slot wide with a 77/64 aspect, so taller than wide, and
            // is lifted by centring on height / 1.7 instead of height / 2.
            float tempNitroWidth = nitroSkillRect.width * 0.9f;
            float tempNitroHeight = tempNitroWidth * 77 / 64;
            nitroSkillInnerRect = new Rect(nitroSkillRect.center.x - tempNitroWidth / 2, nitroSkillRect.center.y - tempNitroHeight / 1.7f, tempNitroWidth, tempNitroHeight);

            dPadLeftBGRect = new Rect(0 + Screen.width * 0.03f, Screen.height - Screen.width * 0.167f, Screen.width * 0.18f, Screen.width * 0.150f);
            dPadRightBGRect = new Rect(Screen.width * 0.82f, Screen.height - Screen.width * 0.167f, Screen.width * 0.18f, Screen.width * 0.150f);

            reflectShieldRect = new Rect((Screen.width - middleDrawTexWidth) / 4, Screen.height - middleDrawTexWidth * 1.2f, middleDrawTexWidth, middleDrawTexWidth);
        }
        else
        {
            useMainSkillWidth = Screen.width * 0.15f;
            modifierWidth = Screen.width * 0.075f;

            CameraControl.SmoothFollowScript.distance = 4f;

            // Temporary placement; the same method replaces it below once skillGroupRect exists.
            useMainSkillRect = new Rect(Screen.width - useMainSkillWidth * 5 / 6 - Screen.width * 0.05f, Screen.height - useMainSkillWidth * 13 / 12, useMainSkillWidth, useMainSkillWidth);

            // skillGroupRect is a square 1.2 skill widths wide near the bottom-right corner; the
            // gauge is 5% larger and centred on it.
            skillGroupRect = new Rect(Screen.width - useMainSkillWidth * 1.25f, Screen.height - useMainSkillWidth * 1.25f, useMainSkillWidth * 1.2f, useMainSkillWidth * 1.2f);
            float tempWidth2 = skillGroupRect.width * 1.05f;
            skillGaugeRect = new Rect(skillGroupRect.center.x - tempWidth2 / 2, skillGroupRect.center.y - tempWidth2 / 2, tempWidth2, tempWidth2);
            // Centres the skill button on skillGroupRect, replacing the earlier value.
            useMainSkillRect = new Rect(skillGroupRect.center.x - useMainSkillWidth / 2, skillGroupRect.center.y - useMainSkillWidth / 2, useMainSkillWidth, useMainSkillWidth);

            // Small turn pads at the bottom left, 10.8% by 10% of the width, with the right one
            // starting at 19% of the width.
            dPadLeftRect = new Rect(Screen.width * 0.02f, Screen.height - Screen.width * 0.15f, Screen.width * 0.108f, Screen.width * 0.100f);
            dPadRightRect = new Rect(Screen.width * 0.19f, Screen.height - Screen.width * 0.15f, Screen.width * 0.108f, Screen.width * 0.100f);
            // Brake button centred on 15.9% of the width along the bottom edge, 9.2% wide and 5%
            // tall.
            brakeControllerButtonRect = new Rect(Screen.width * 0.159f - Screen.width * 0.092f / 2, Screen.height - Screen.width * 0.05f, Screen.width * 0.092f, Screen.width * 0.05f);

            // Modifiers climb diagonally from below-left of the skill button: drop first, homing
            // 1.2 widths above it, global one width up and right of homing, nitro 1.25 widths
            // right of global.
            dropSkillRect = new Rect(useMainSkillRect.x - modifierWidth * 1.3f, skillGroupRect.y + modifierWidth * 1.3f, modifierWidth, modifierWidth);
            homingSkillRect = new Rect(dropSkillRect.x + modifierWidth * 0.1f, dropSkillRect.y - modifierWidth * 1.2f, modifierWidth, modifierWidth);
            globalSkillRect = new Rect(homingSkillRect.x + modifierWidth * 1.0f, homingSkillRect.y - modifierWidth * 1.0f, modifierWidth, modifierWidth);
            nitroSkillRect = new Rect(globalSkillRect.x + modifierWidth * 1.25f, globalSkillRect.y - modifierWidth * 0.1f, modifierWidth, modifierWidth);

            float tempNitroWidth = nitroSkillRect.width * 0.9f;
            float tempNitroHeight = tempNitroWidth * 77 / 64;
            nitroSkillInnerRect = new Rect(nitroSkillRect.center.x - tempNitroWidth / 2, nitroSkillRect.center.y - tempNitroHeight / 1.7f, tempNitroWidth, tempNitroHeight);

            reflectShieldRect = new Rect((Screen.width - middleDrawTexWidth) / 2, Screen.height - middleDrawTexWidth * 1.2f, middleDrawTexWidth, middleDrawTexWidth);
        }
        // The drop, homing and global icons are 90% of modifierWidth and centred in their slots in
        // both layouts.
        float tempSkillInnerWidth = modifierWidth * 0.9f;

        dropSkillInnerRect = new Rect(dropSkillRect.center.x - tempSkillInnerWidth / 2, dropSkillRect.center.y - tempSkillInnerWidth / 2, tempSkillInnerWidth, tempSkillInnerWidth);

        homingSkillInnerRect = new Rect(homingSkillRect.center.x - tempSkillInnerWidth / 2, homingSkillRect.center.y - tempSkillInnerWidth / 2, tempSkillInnerWidth, tempSkillInnerWidth);

        globalSkillInnerRect = new Rect(globalSkillRect.center.x - tempSkillInnerWidth / 2, globalSkillRect.center.y - tempSkillInnerWidth / 2, tempSkillInnerWidth, tempSkillInnerWidth);

        // ratioSize is 1% of the gauge height, so the five segments scale with the gauge: each is
        // 20 by 12 units, stepping 16 units right (width 20 minus an overlap of 4), starting 20
        // units right and 58 down from skillGroupRect.
        float ratioSize = skillGaugeRect.height * 0.01f;
        globalShieldRect = reflectShieldRect;
        hpBarsRects = new Rect[5];
        float firstX = skillGroupRect.x + 20f * ratioSize;
        float firstY = skillGroupRect.y + 58f * ratioSize;
        float widthOfHpBar = 20f * ratioSize;
        float heightOfHpBar = 12f * ratioSize;
        float marginOfHpBar = -4f * ratioSize;
        for (int i = 0; i < hpBarsRects.Length; i++)
        {
            hpBarsRects[i] = new Rect(firstX + i * (widthOfHpBar + marginOfHpBar), firstY, widthOfHpBar, heightOfHpBar);
        }

        // Rects sized from the screen width so the bottom controls keep their proportions on any
        // aspect; the brake rects are 10% wide and 16.7% of the width tall at both bottom corners.
        dpadImageRect = new Rect(Screen.width * 0, Screen.height - Screen.width * 0.15f, Screen.width * 0.36f, Screen.width * 0.150f);
        dPadBrakeLeftRect = new Rect(Screen.width * 0.01f, Screen.height - Screen.width * 0.167f, Screen.width * 0.1f, Screen.width * 0.167f);
        dPadBrakeRightRect = new Rect(Screen.width - Screen.width * 0.12f, Screen.height - Screen.width * 0.167f, Screen.width * 0.1f, Screen.width * 0.167f);
        dPadBrakeBGLeftRect = new Rect(Screen.width * 0.01f, Screen.height - Screen.width * 0.167f, Screen.width * 0.1f, Screen.width * 0.167f);
        dPadBrakeBGRightRect = new Rect(Screen.width - Screen.width * 0.11f, Screen.height - Screen.width * 0.167f, Screen.width * 0.1f, Screen.width * 0.167f);
        dpadGaugeLeftRect = new Rect(Screen.width * 0.003f, Screen.height - Screen.width * 0.144f, Screen.width * 0.125f, Screen.width * 0.134f);
        dpadGaugeRightRect = new Rect(Screen.width * 0.22f, Screen.height - Screen.width * 0.144f, Screen.width * 0.125f, Screen.width * 0.134f);

        // The dodge prompt is 30% of the width with an 85/450 aspect, centred and placed 2.7 of
        // its own heights from the top; the two click halves split it at the screen centre.
        float tempWidthMA = Screen.width * 0.3f;
        float tempHeightMA = tempWidthMA * 85 / 450;
        dodgeAmmoRect = new Rect(Screen.width * 0.5f - tempWidthMA / 2, tempHeightMA * 2.7f, tempWidthMA, tempHeightMA);
        dodgeAmmoLeft = new Rect(Screen.width * 0.5f - tempWidthMA / 2, tempHeightMA * 2.7f, tempWidthMA / 2, tempHeightMA);
        dodgeAmmoRight = new Rect(Screen.width * 0.5f, tempHeightMA * 2.7f, tempWidthMA / 2, tempHeightMA);
        oldDodgeAmmoRect = dodgeAmmoRect;

        // Both icons are squares 10% of the width on the top edge.
        pauseButtonRect = new Rect(Screen.width * 0.9f, 0, Screen.width * 0.1f, Screen.width * 0.1f);
        resetButtonRect = new Rect(Screen.width * 0.8f, 0, Screen.width * 0.1f, Screen.width * 0.1f);

        //setting Menu
        float tempPauseMenuWidth = Screen.width * 0.55f;
        // The pause menu is 55% of the width and 1.2622222 times as tall as wide, centred on
        // screen.
        float tempPauseMenuHeight = tempPauseMenuWidth * 1.2622222f;
        pauseMenuRect = new Rect((Screen.width - tempPauseMenuWidth) / 2, (Screen.height - tempPauseMenuHeight) / 2, tempPauseMenuWidth, tempPauseMenuHeight);

        //option Menu
        float tempOptionMenuWidth = Screen.width * 0.7f;
        // The option menu is 70% of the width with a 600/920 aspect, centred.
        float tempOptionMenuHeight = tempOptionMenuWidth * 600 / 920;
        optionMenuRect = new Rect((Screen.width - tempOptionMenuWidth) / 2, (Screen.height - tempOptionMenuHeight) / 2, tempOptionMenuWidth, tempOptionMenuHeight);

        //Resume
        float resumeButtonHeight = tempPauseMenuHeight * 0.1f;
        // Each button is 10% of the menu height with a 326/70 aspect and steps 1.5 heights down,
        // leaving half a height between buttons; on a 1280 px screen the menu is 704 x 888.6 px
        // and each button about 414 x 89 px, the first 20% down.
        float resumeButtonWidth = resumeButtonHeight * 326 / 70;
        resumeButtonRect = new Rect(pauseMenuRect.x + (pauseMenuRect.width - resumeButtonWidth) / 2, pauseMenuRect.y + pauseMenuRect.height * 0.2f, resumeButtonWidth, resumeButtonHeight);
        optionButtonRect = new Rect(resumeButtonRect.x, resumeButtonRect.y + resumeButtonHeight * 1.5f, resumeButtonWidth, resumeButtonHeight);
        restartButtonRect = new Rect(optionButtonRect.x, optionButtonRect.y + resumeButtonHeight * 1.5f, resumeButtonWidth, resumeButtonHeight);
        quitButtonRect = new Rect(restartButtonRect.x, restartButtonRect.y + resumeButtonHeight * 1.5f, resumeButtonWidth, resumeButtonHeight);

        //Yes No (restart)
        float tempYesnoBGHeight = Screen.height * 0.6f;
        // The confirmation box is 60% of the height with the option menu's 920/600 aspect; Yes and
        // No sit 85% of the way down, at 17.5% and 57.5% across.
        float tempYesnoBGWidth = tempYesnoBGHeight * 920 / 600;
        yesnoBGRect = new Rect(Screen.width / 2f - tempYesnoBGWidth / 2, Screen.height / 2f - tempYesnoBGHeight / 2, tempYesnoBGWidth, tempYesnoBGHeight);
        yesnoLabelRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.275f, yesnoBGRect.y + yesnoBGRect.height * 0.2f, yesnoBGRect.width * 0.450f, yesnoBGRect.height * 0.5f);
        yesButtonRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.175f, yesnoBGRect.height * 0.850f + yesnoBGRect.y, Screen.width * 0.1225f, Screen.width * 0.035f);
        noButtonRect = new Rect(yesnoBGRect.x + yesnoBGRect.width * 0.575f, yesnoBGRect.height * 0.850f + yesnoBGRect.y, Screen.width * 0.1225f, Screen.width * 0.035f);

        //Shot menu option
        bgmLabelRect = new Rect(optionMenuRect.x + optionMenuRect.width * 0.15f, optionMenuRect.y + optionMenuRect.height * 0.1f, tempOptionMenuWidth * 0.1f, tempOptionMenuHeight * 0.08f);
        // The SFX row is 1.5 label heights below BGM; each slider starts 15% of the menu width
        // right of its label and 3% of the menu height lower, with the divider and CONTROL label
        // below.
        sfxLabelRect = new Rect(optionMenuRect.x + optionMenuRect.width * 0.15f, optionMenuRect.y + optionMenuRect.height * 0.1f + bgmLabelRect.height * 1.5f, tempOptionMenuWidth * 0.1f, tempOptionMenuHeight * 0.08f);
        bgmBarRect = new Rect(bgmLabelRect.x + optionMenuRect.width * 0.15f, bgmLabelRect.y + tempOptionMenuHeight * 0.03f, tempOptionMenuWidth * 0.5f, tempOptionMenuHeight * 0.02f);
        sfxBarRect = new Rect(sfxLabelRect.x + optionMenuRect.width * 0.15f, sfxLabelRect.y + tempOptionMenuHeight * 0.03f, tempOptionMenuWidth * 0.5f, tempOptionMenuHeight * 0.02f);
        bgmLineRect = new Rect(bgmLabelRect.x, sfxLabelRect.y + sfxLabelRect.height * 1.5f, tempOptionMenuWidth * 0.7f, tempOptionMenuHeight * 0.005f);
        bgmOptionControlLabelRect = new Rect(bgmLabelRect.x, bgmLineRect.y + bgmLineRect.height * 2f, tempOptionMenuWidth * 0.1f, tempOptionMenuHeight * 0.08f);

        //drawing type controller
        float tempControlWidth = tempOptionMenuWidth * 0.13f;
        // Tile sizes follow texture pixel ratios: the tilt tile is 13% of the menu width scaled by
        // 1.38216561 in height, and the button and LR tiles share a height of 117/155 of that,
        // their bottoms aligned with the tilt tile.
        float ratioTexTilt = 1.38216561f;
        float heightOfTiltest = tempControlWidth * ratioTexTilt;
        float widthOfControllButton = heightOfTiltest * 117f / 155f;
        float widthOfTiltTexture = heightOfTiltest * 105f / 155f;
        float widthOfButtonTexture = widthOfControllButton * 139f / 117f;
        float widthOfLRTexture = widthOfControllButton * 133f / 117f;
        float padingX = tempOptionMenuWidth * 0.02f;
        // Tilt, button and LR tiles are laid out left to right around 51% of the menu width, 45%
        // of the way down.
        tiltControlOptionRect = new Rect(optionMenuRect.x + tempOptionMenuWidth * 0.51f - widthOfTiltTexture * 2f - padingX, optionMenuRect.y + tempOptionMenuHeight * 0.45f, widthOfTiltTexture, heightOfTiltest);
        buttonControlOptionRect = new Rect(optionMenuRect.x + tempOptionMenuWidth * 0.51f - widthOfButtonTexture * 0.5f, tiltControlOptionRect.y + heightOfTiltest - widthOfControllButton, widthOfButtonTexture, widthOfControllButton);
        noButtonControlOptionRect = new Rect(optionMenuRect.x + tempOptionMenuWidth * 0.51f + widthOfLRTexture * 0.5f + padingX, tiltControlOptionRect.y + heightOfTiltest - widthOfControllButton, widthOfLRTexture, widthOfControllButton);

        //Save, Cancel
        saveOptionButtonRect = new Rect(optionMenuRect.x + tempOptionMenuWidth * 0.1f, optionMenuRect.y + tempOptionMenuHeight * 0.825f, tempOptionMenuWidth * 0.3f, tempOptionMenuWidth * 0.3f * 56 / 196);
        // Save and Cancel are 30% of the menu width with a 56/196 aspect, 82.5% of the way down;
        // the text rects inset 10% sideways and 20% vertically.
        cancelOptionButtonRect = new Rect(optionMenuRect.x + tempOptionMenuWidth * 0.6f, saveOptionButtonRect.y, tempOptionMenuWidth * 0.3f, tempOptionMenuWidth * 0.3f * 56 / 196);

        saveOptionButtonTextRect = new Rect(saveOptionButtonRect.x + saveOptionButtonRect.width * 0.1f, saveOptionButtonRect.y + saveOptionButtonRect.height * 0.2f, saveOptionButtonRect.width * 0.8f, saveOptionButtonRect.height * 0.6f);
        cancelOptionButtonTextRect = new Rect(cancelOptionButtonRect.x + cancelOptionButtonRect.width * 0.1f, cancelOptionButtonRect.y + cancelOptionButtonRect.height * 0.2f, cancelOptionButtonRect.width * 0.8f, cancelOptionButtonRect.height * 0.6f);

        // Shared size for the wrong-way image: 30% of the width with a 134/318 aspect, centred
        // vertically on 30% of the height.
        float effectWidth = Screen.width * 0.3f;
        float effectHeight = effectWidth * 134 / 318;

        //Wrong way Rect
        wrongWayRect = new Rect(Screen.width * 0.35f, Screen.height * 0.3f - effectHeight / 2, effectWidth, effectHeight);

        //Notification Rect
        notificationRect = new Rect(Screen.width * 0.2f, Screen.height * 0.15f, Screen.width * 0.6f, Screen.height * 0.1f);

        //Tutorial
        float tempTutorialBG = Screen.width * 0.9f;
        // The tutorial background is 90% of the width and half as tall; the page inside it takes
        // 67% of its width and 83.4% of its height, both centred.
        float tempTutorialBGHeight = tempTutorialBG / 2f;
        tutorialBGRect = new Rect(Screen.width * 0.5f - tempTutorialBG / 2, Screen.height * 0.5f - tempTutorialBGHeight / 2, tempTutorialBG, tempTutorialBGHeight);
        float tempTutorialWidth = tempTutorialBG * 0.67f;
        float tempTutorialHeight = tempTutorialBGHeight * 0.834f;
        tutorialRect = new Rect(Screen.width * 0.5f - tempTutorialWidth / 2, Screen.height * 0.5f - tempTutorialHeight / 2, tempTutorialWidth, tempTutorialHeight);
        float tempSkipWidth = Screen.height * 0.1f;
        float tempSkipMag = tempSkipWidth / 4f;
        // Prev, a wide Skip and Next sit in one row near the bottom: Skip is four squares wide and
        // centred, and each arrow sits a quarter square outside it.
        tutorialPrevRect = new Rect(Screen.width * 0.5f - tempSkipWidth * 3 - tempSkipMag, Screen.height - tempSkipWidth * 1.3f, tempSkipWidth, tempSkipWidth);
        tutorialSkipRect = new Rect(Screen.width * 0.5f - tempSkipWidth * 2, Screen.height - tempSkipWidth * 1.3f, tempSkipWidth * 4, tempSkipWidth);
        tutorialNextRect = new Rect(Screen.width * 0.5f + tempSkipWidth * 2 + tempSkipMag, Screen.height - tempSkipWidth * 1.3f, tempSkipWidth, tempSkipWidth);

        //Final Lap
        float tempFinalLapWidth = Screen.height * 0.4f;
        // The banner is twice as wide as tall (40% of the height); the rank number uses 191/200 of
        // that height as its width, its top edge a third of the banner height below the banner
        // centre.
        float tempFinalLapHeight = tempFinalLapWidth * 2;
        float tempNumberRankWidth = tempFinalLapWidth * 191 / 200;
        finalLapRect = new Rect(Screen.width / 2f - tempFinalLapHeight / 2, Screen.height * 0.4f - tempFinalLapWidth / 2, tempFinalLapHeight, tempFinalLapWidth);
        numberRankRect = new Rect(Screen.width / 2f - tempNumberRankWidth / 2, Screen.height * 0.4f + tempFinalLapWidth / 3, tempNumberRankWidth, tempFinalLapWidth);
        // Min is the resting rank number; max doubles its height and width around the same centre.
        numberRankMinRect = numberRankRect;
        float maxHeightNumberRank = tempFinalLapHeight;
        float maxWidthNumberRank = maxHeightNumberRank * 191 / 200;
        numberRankMaxRect = new Rect(numberRankRect.center.x - maxWidthNumberRank / 2, numberRankRect.center.y - maxHeightNumberRank / 2, maxWidthNumberRank, maxHeightNumberRank);

        // The glow is a square half the screen height, centred on the rank number; its max rect
        // doubles both sides around the same centre.
        float tempWidthHightLight = Screen.height * 0.5f;
        highlightCuDrawrect = new Rect(Screen.width / 2f - tempWidthHightLight / 2, (numberRankRect.center.y) - tempWidthHightLight / 2, tempWidthHightLight, tempWidthHightLight);
        highlightCuDrawMinRect = highlightCuDrawrect;
        highlightCuDrawMaxRect = new Rect(highlightCuDrawrect.center.x - tempWidthHightLight, highlightCuDrawrect.center.y - (tempWidthHightLight), tempWidthHightLight * 2, tempWidthHightLight * 2);

        //Being targeted rects
        float tempBeingTargetFrameWidth = Screen.height * 0.2f;
        // The warning frame is a square 20% of the height, centred horizontally at 70% of the
        // height; the near arrows are half its size and meet at the screen centre.
        beingTargetedFrameRect = new Rect((Screen.width - tempBeingTargetFrameWidth) / 2, Screen.height * 0.7f, tempBeingTargetFrameWidth, tempBeingTargetFrameWidth);
        float tempArrowWidth = tempBeingTargetFrameWidth / 2;
        float tempArrowY = beingTargetedFrameRect.y + (tempBeingTargetFrameWidth - tempArrowWidth) / 2;
        leftTargetArrowNearRect = new Rect(Screen.width / 2 - tempArrowWidth, tempArrowY, tempArrowWidth, tempArrowWidth);
        rightTargetArrowNearRect = new Rect(Screen.width / 2, tempArrowY, tempArrowWidth, tempArrowWidth);
        // The far arrows are shifted outward by 20% of the height; DrawTargetingAmmunition lerps
        // between near and far.
        float moveArrowBySlideFord = Screen.height * 0.2f;
        leftTargetArrowFarRect = new Rect(leftTargetArrowNearRect.x - moveArrowBySlideFord, leftTargetArrowNearRect.y, leftTargetArrowNearRect.width, leftTargetArrowNearRect.height);
        rightTargetArrowFarRect = new Rect(rightTargetArrowNearRect.x + moveArrowBySlideFord, rightTargetArrowNearRect.y, rightTargetArrowNearRect.width, rightTargetArrowNearRect.height);

        testFordAdd = new Rect(Screen.width * 0.3f, Screen.height * 0.01f, Screen.width * 0.2f, Screen.height * 0.1f);
        testFordSub = new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.width * 0.2f, Screen.height * 0.1f);
        testFordLabel = new Rect(Screen.width * 0.6f, Screen.height * 0.01f, Screen.width * 0.2f, Screen.height * 0.1f);

        testTypeControl = new Rect(Screen.width * 0.3f, Screen.height * 0.1f, Screen.width * 0.2f, Screen.height * 0.1f);
        testTypeControlLabel = new Rect(Screen.width * 0.6f, Screen.height * 0.1f, Screen.width * 0.2f, Screen.height * 0.1f);

        // The HP bar background is 30% of the width with an 82/394 aspect at the top centre; the
        // fill starts 2.5% in and 12.5% down and is a quarter of the background height tall.
        float tempHpBarWidth = Screen.width * 0.3f;
        float tempHpBarHeight = tempHpBarWidth * 82 / 394;
        MaxHpBarWidth = tempHpBarWidth * 0.95f;
        hpBarBgNoButtonRect = new Rect((Screen.width - tempHpBarWidth) / 2, Screen.height * 0.02f, tempHpBarWidth, tempHpBarHeight);
        hpBarNoButtonRect = new Rect(hpBarBgNoButtonRect.x + tempHpBarWidth * 0.025f, hpBarBgNoButtonRect.y + tempHpBarHeight * 0.1250f, MaxHpBarWidth, tempHpBarHeight * 0.25f);
        // Label, target and change rects all start equal to the full fill.
        hpBarLabelRect = hpBarNoButtonRect;
        hpBarTargetRect = hpBarNoButtonRect;
        hpBarChangeRect = hpBarNoButtonRect;

        // The clock and lap counter share a row in the lower part of the HP background; the lap
        // label starts 1.2 clock widths to the right.
        timeRect = new Rect(hpBarBgNoButtonRect.x + tempHpBarWidth * 0.175f, hpBarBgNoButtonRect.y + tempHpBarHeight * 0.6f, tempHpBarWidth * 0.35f, tempHpBarHeight * 0.3f);
        lapLabelRect = new Rect(timeRect.x + timeRect.width * 1.2f, timeRect.y, tempHpBarWidth * 0.25f, tempHpBarHeight * 0.3f);

        //Lotto skill
        float inviShipWidth = Screen.height * 0.1f;
        // The lotto icon is a square 10% of the height, centred below the HP bar; its background
        // is twice as wide with the same height and centred on it.
        float inviShipHeight = inviShipWidth * 200 / 100;
        float eachWidth = inviShipWidth;
        lottoSkillRect = new Rect(hpBarBgNoButtonRect.x + hpBarBgNoButtonRect.width / 2 - inviShipWidth / 2, hpBarBgNoButtonRect.y + hpBarBgNoButtonRect.height * 1.2f, inviShipWidth, inviShipWidth);
        bgLottoSkillRect = new Rect(lottoSkillRect.x - (inviShipHeight - inviShipWidth) / 2, lottoSkillRect.y, inviShipHeight, eachWidth);

        // Ranking
        float tempRankingWidth = Screen.width * 0.18f;
        // Four star slots across the centre; the outer two sit slightly higher than the inner two
        // (height / 2.235 above the middle instead of height / 2.85).
        starStartRect[0] = new Rect(Screen.width / 2f - tempRankingWidth * 1.3f, Screen.height / 2f - tempRankingWidth / 2.235f, tempRankingWidth, tempRankingWidth);
        starStartRect[1] = new Rect(Screen.width / 2f - tempRankingWidth * 0.7925f, Screen.height / 2f - tempRankingWidth / 2.85f, tempRankingWidth, tempRankingWidth);
        starStartRect[2] = new Rect(Screen.width / 2f - tempRankingWidth * 0.2025f, Screen.height / 2f - tempRankingWidth / 2.85f, tempRankingWidth, tempRankingWidth);
        starStartRect[3] = new Rect(Screen.width / 2f + tempRankingWidth * 0.3f, Screen.height / 2f - tempRankingWidth / 2.235f, tempRankingWidth, tempRankingWidth);

        // The medal behind the stars is half the screen width with a 223/256 aspect, centred.
        float tempBgStarWidth = Screen.width * 0.1f * 5;
        float tempBgStarHeight = tempBgStarWidth * 223 / 256;

        bgStarRect = new Rect(Screen.width / 2f - tempBgStarWidth / 2, Screen.height / 2f - tempBgStarHeight / 2, tempBgStarWidth, tempBgStarHeight);

        starStartMinRect[0] = starStartRect[0];
        starStartMinRect[1] = starStartRect[1];
        starStartMinRect[2] = starStartRect[2];
        starStartMinRect[3] = starStartRect[3];

        float maxWidthStar = Screen.width * 0.2f;

        // Each max star keeps its resting centre and grows to 20% of the width square, from 18%.
        starStartMaxRect[0] = new Rect(starStartRect[0].center.x - maxWidthStar / 2, starStartRect[0].center.y - maxWidthStar / 2, maxWidthStar, maxWidthStar);
        starStartMaxRect[1] = new Rect(starStartRect[1].center.x - maxWidthStar / 2, starStartRect[1].center.y - maxWidthStar / 2, maxWidthStar, maxWidthStar);
        starStartMaxRect[2] = new Rect(starStartRect[2].center.x - maxWidthStar / 2, starStartRect[2].center.y - maxWidthStar / 2, maxWidthStar, maxWidthStar);
        starStartMaxRect[3] = new Rect(starStartRect[3].center.x - maxWidthStar / 2, starStartRect[3].center.y - maxWidthStar / 2, maxWidthStar, maxWidthStar);

        float heightBtn = Screen.height * 0.1f;
        // The login button is 10% of the height tall with a 100/46 aspect, centred.
        float widthBtn = heightBtn * 100 / 46;
        fbBGBtnRect = new Rect(Screen.width / 2f - widthBtn / 2, Screen.height / 2f - heightBtn / 2, widthBtn, heightBtn);

        wasInitRects = true;
    }
    #endregion

    /// <summary>
    /// Builds GUI styles from skin and GameManager.Skin. Styles made with new GUIStyle are copies;
    /// the others are the objects GetStyle returns. It needs InitRects first, since rank text size
    /// is taken from labelStandingRects[0] and the HP label is fitted to hpBarLabelRect.
    /// </summary>
    private void InitStyle()
    {
        resultTitleBoxStyle = skin.GetStyle("ResultTitleBox");
        rankTextStyle = skin.GetStyle("RankText");

        deathmatchModeStyle = new GUIStyle(rankTextStyle);
        deathmatchModeStyle.normal.textColor = Color.white;
        deathmatchModeStyle.alignment = TextAnchor.UpperLeft;

        buttonResultStyle = skin.GetStyle("ButtonResult");
        buttonScoreStyle = skin.GetStyle("ButtonScore");
        resultMatchBoxStyle = skin.GetStyle("ResultMatchBox");
        resultMatchBoxPlayerStyle = skin.GetStyle("ResultMatchBoxPlayer");
        lapTextStyle = skin.GetStyle("LapText");
        timeTextStyle = skin.GetStyle("TimeText");
        timeText2Style = skin.GetStyle("TimeText2");
        horizontalSliderStyle = new GUIStyle(skin.horizontalSlider);
        horizontalSliderThumbStyle = new GUIStyle(skin.horizontalSliderThumb);
        saveCancelBtnStyle = new GUIStyle(skin.GetStyle("SaveCancelLabel"));
        optionLabelStyle = new GUIStyle(skin.GetStyle("OptionButtonLabel"));

        // Copy of MiddleLabelSmallBlue recoloured to an orange tone and two points larger, used
        // for the nitro refill seconds.
        countdownTimeLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("MiddleLabelSmallBlue"));
        countdownTimeLabelStyle.normal.textColor = new Color(1.0f, 0.7176471f, 0.0f, 1.0f);
        countdownTimeLabelStyle.fontSize += 2;

        msStyle = skin.GetStyle("NotificationMessage");
        // Notification font is a twentieth of the screen height, 36 on a 720 px tall screen.
        msStyle.fontSize = Mathf.RoundToInt(Screen.height / 20f);

        yesNoLabelStyle = new GUIStyle(skin.GetStyle("YesNoLabelWhite"));

        // Screens 720 px wide or narrower get smaller fixed font sizes and 20 px slider thumbs
        // instead of 35. Rank text is a third of a standings row either way: 61.2 px rows on a 720
        // px tall screen give FloorToInt(20.4) = 20.
        if (Screen.width <= 720)
        {
            buttonResultStyle.fontSize = 20;
            buttonResultStyle.margin = new RectOffset(0, 0, 10, 0);
            buttonScoreStyle.fontSize = 20;
            buttonScoreStyle.margin = new RectOffset(0, 0, 10, 0);
            resultMatchBoxStyle.fontSize = 14;
            yesNoLabelStyle.fontSize = 20;
            resultMatchBoxPlayerStyle.fontSize = 16;
            timeTextStyle.fontSize = 12;
            timeText2Style.fontSize = 10;
            lapTextStyle.fontSize = 12;
            saveCancelBtnStyle.fontSize = 15;
            horizontalSliderStyle.padding = new RectOffset(0, 0, -6, 0);
            horizontalSliderThumbStyle.fixedHeight = 20;
            horizontalSliderThumbStyle.fixedWidth = 20;
            optionLabelStyle.fontSize = 15;
            rankTextStyle.fontSize = Mathf.FloorToInt(labelStandingRects[0].height / 3);
            deathmatchModeStyle.fontSize = rankTextStyle.fontSize;
        }
        else
        {
            buttonResultStyle.fontSize = 26;
            buttonResultStyle.margin = new RectOffset(0, 0, 10, 0);
            buttonScoreStyle.fontSize = 26;
            buttonScoreStyle.margin = new RectOffset(0, 0, 10, 0);
            resultMatchBoxStyle.fontSize = 18;
            resultMatchBoxPlayerStyle.fontSize = 20;
            timeTextStyle.fontSize = 22;
            timeText2Style.fontSize = 18;
            lapTextStyle.fontSize = 22;
            horizontalSliderStyle.padding = new RectOffset(0, 0, -13, 0);
            horizontalSliderThumbStyle.fixedHeight = 35;
            horizontalSliderThumbStyle.fixedWidth = 35;
            rankTextStyle.fontSize = Mathf.FloorToInt(labelStandingRects[0].height / 3);
            deathmatchModeStyle.fontSize = rankTextStyle.fontSize;
        }

        hpLabelStyle = new GUIStyle(lapTextStyle);
        // Shrinks the font one point at a time until the height of "100" fits in 90% of the HP
        // label rect; the 9999 width keeps the text on one line while measuring.
        while (hpLabelStyle.CalcHeight(new GUIContent("100"), 9999) > hpBarLabelRect.height * 0.9f)
        {
            hpLabelStyle.fontSize--;
        }
        // Titles are a third larger than row text with integer division: 18 gives 24 and 14 gives
        // 18.
        resultTitleBoxStyle.fontSize = resultMatchBoxStyle.fontSize * 4 / 3;
    }

    /// <summary>
    /// Sums timeScale / deltaTime each frame and, once updateInterval has elapsed, stores the mean
    /// in fps; e.g. 30 frames at 60 fps over 0.5 s add 1800, and 1800 / 30 gives 60. Since
    /// Time.deltaTime is scaled by timeScale, the ratio still measures real frames under a slowed
    /// timeScale.
    /// </summary>
    void CalculateFPS()
    {
        // Update fps calculation after set amount of seconds has passed
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Starts the next interval by resetting the timer and clearing the sums, so each reading
        // covers one interval only.
        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            sampleCount++;
            totalFPS += fps;
            timeleft = updateInterval;

            accum = 0f;
            frames = 0;
        }
    }

    /// <summary>
    /// Per-frame work: the multiplayer wait timeout, desktop tutorial paging, the frame colour
    /// toggle, star resizes, icon highlights, the HP bar, the dodge pulse, the FPS meter, the blind
    /// timer and the rank-row timers. On desktop platforms the tutorial branch returns before all
    /// the rest.
    /// </summary>
    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (GameManager.IsMultiplay)
        {
            // While the countdown has neither started nor finished, waiting time adds up; past 30
            // s the client leaves the multiplayer match and the counter restarts.
            if (!IsStartedCounting && !WasCompleteCount)
            {
                timeoutWaittingOtherCopponentCounter += Time.deltaTime;
                if (timeoutWaittingOtherCopponentCounter > timeoutWaittingOtherCopponent)
                {
                    timeoutWaittingOtherCopponentCounter = 0;
                    NetworkControllerManager.DisconnectInMultilModeByExit();
                }
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            if (hasDrawTutorial)
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    CurTutorial--;
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    CurTutorial++;
                }
                return;
            }
        }

        // Subtracting the interval instead of zeroing keeps the leftover time, so the frame keeps
        // swapping every 0.3 s even with uneven frames.
        timeSinceLastChangeFrameColor += deltaTime;
        if (timeSinceLastChangeFrameColor > beingTargetFrameColorInterval)
        {
            timeSinceLastChangeFrameColor -= beingTargetFrameColorInterval;
            isWhiteTex = !isWhiteTex;
        }

        // For each highlighted star during its first second: the first 0.5 s lerps from the
        // resting rect toward the max rect with t = 2 x elapsed, so 0.25 s gives halfway.
        for (int i = 0; i < 4; i++)
        {
            if (HasStarHighlight[i])
            {
                if (timeSinceShowedStar[i] < 1f)
                {
                    if (timeSinceShowedStar[i] < 0.5f)
                    {
                        ResizeStar(i, starStartMinRect[i], starStartMaxRect[i], timeSinceShowedStar[i] * 2);
                    }
                    else
                    {
                        ResizeStar(i, starStartMaxRect[i], starStartMinRect[i], timeSinceShowedStar[i] * 2);
                    }
                    timeSinceShowedStar[i] += deltaTime;
                }
            }
        }

        // Once a highlight countdown passes 0 the icon returns to its normal texture.
        if (highlightPauseButtonCountdown > 0)
        {
            highlightPauseButtonCountdown -= deltaTime;
            if (highlightPauseButtonCountdown <= 0)
            {
                hasHightlightPauseButton = false;
            }
        }

        if (highlightResetButtonCountdown > 0)
        {
            highlightResetButtonCountdown -= deltaTime;
            if (highlightResetButtonCountdown <= 0)
            {
                hasHightlightResetButton = false;
            }
        }

        // Runs every frame; it only changes the fill while the countdown is above 0.
        UpdateHPBar(deltaTime);

        // The pulse only runs while the prompt is shown.
        if (haveDrawDodgeButton)
        {
            UpdateDodgeRect();
        }

        CalculateFPS();

        // The blind overlay lasts as long as BlindCountDown was set to, then OnGUI stops drawing
        // it.
        if (HasDrawBlind)
        {
            BlindCountDown -= deltaTime;
            if (BlindCountDown <= 0)
            {
                HasDrawBlind = false;
            }
        }

        // Every row timer keeps growing; only OnRankChange resets one, and values past 1 s no
        // longer affect the label.
        for (int i = 0; i < timeSinceLastRankChanges.Length; i++)
        {
            timeSinceLastRankChanges[i] += deltaTime;
        }
    }

    /// <summary>
    /// Pulses the prompt by 1 + sin(360 degrees x seconds) / 5, so its width runs from 80% to 120%
    /// of the resting width once per second; height keeps the aspect and x and y shift by half the
    /// change so the centre stays put. E.g. at 0.25 s the factor is 1.2, so a 384 px prompt becomes
    /// 460.8 px and moves 38.4 px left.
    /// </summary>
    void UpdateDodgeRect()
    {
        float tempAmount = oldDodgeAmmoRect.width * (1 + Mathf.Sin((Mathf.PI / 180) * (360 * Time.timeSinceLevelLoad)) / 5);
        dodgeAmmoRect.width = tempAmount;
        dodgeAmmoRect.height = oldDodgeAmmoRect.height * dodgeAmmoRect.width / oldDodgeAmmoRect.width;
        dodgeAmmoRect.x = oldDodgeAmmoRect.x + (oldDodgeAmmoRect.width - dodgeAmmoRect.width) / 2;
        dodgeAmmoRect.y = oldDodgeAmmoRect.y + (oldDodgeAmmoRect.height - dodgeAmmoRect.height) / 2;
    }

    /// <summary>
    /// Starts at 1 and is reset to 1 whenever health changes; UpdateHPBar moves the fill across
    /// that second.
    /// </summary>
    float hpBarReachTargetCountdown = 1f;
    /// <summary>
    /// t = 1 - countdown, so the fill moves linearly from hpBarBeforeChangeRect to hpBarTargetRect
    /// in one second; e.g. from 300 px to 150 px, after 0.4 s it is 240 px. At the end it snaps to
    /// the target and holds the countdown at 0.
    /// </summary>
    void UpdateHPBar(float deltaTime)
    {
        if (hpBarReachTargetCountdown > 0)
        {
            hpBarNoButtonRect.width = Mathf.Lerp(hpBarBeforeChangeRect.width, hpBarTargetRect.width, 1 - hpBarReachTargetCountdown);
            hpBarReachTargetCountdown -= deltaTime;
            if (hpBarReachTargetCountdown <= 0)
            {
                hpBarReachTargetCountdown = 0;
                hpBarNoButtonRect.width = hpBarTargetRect.width;
            }
        }
    }

    /// <summary>
    /// Fixed-step timers: the race start countdown, the delay before the boards, the rank number
    /// resize and the gold transfer on the result board.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsStartedCounting)
        {
            if (raceStartDelay > 0)
            {
                // Each "delay > n and delay - step <= n" test is true only on the step that
                // crosses n, so the "go" sound plays once as 3 is crossed.
                if (raceStartDelay > 3 && raceStartDelay - Time.fixedDeltaTime <= 3)
                {
                    SoundManager.PlayClipEnum(SoundClipEnum.go, 0.1f, new GameObject("GoSoundPlayer").transform);
                }

                // Crossing 0 in deathmatch plays the coin echo once.
                if (raceStartDelay > 0 && raceStartDelay - Time.deltaTime <= 0)
                {
                    if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                    {
                        SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0.1f);
                    }
                }

                // Crossing 4 starts the engine sound, unless grand prix awards are showing.
                if (raceStartDelay > 4 && raceStartDelay - Time.fixedDeltaTime <= 4)
                {
                    if (!isShowAwardGrandPrix)
                    {
                        if (GameModel.PlayerCar == null)
                        {
                            GameManager.LoadScene(1);
                        }
                        GameModel.PlayerCar.PlayEngineSound();
                    }
                }
                // Each fixed step lowers the delay by the fixed timestep, so 8 s last 8 seconds of
                // game time.
                raceStartDelay -= Time.fixedDeltaTime;

                // Below 4 s the ring spins once per second: with the fraction of the remaining
                // seconds taken as 0 to 99, the angle is 360 - f / 50 x 360 for f up to 50 and 0
                // otherwise; e.g. 2.25 s left gives f = 25 and 180 degrees.
                if (raceStartDelay < 4)
                {
                    int intValue = (int)((raceStartDelay % 1) * 100);
                    if (intValue <= 50)
                    {
                        angleRotateNumber = 360 - ((float)(intValue) / 50) * 360;
                    }
                    else
                    {
                        angleRotateNumber = 0;
                    }
                }

                // Runs only on the step that crosses 0, since the following step takes the else
                // branch; in a tutorial it raises a tutorial message instead of starting the race.
                if (raceStartDelay <= 0 && !InGameTutorialManager.IsTutorial())
                {
                    GameModel.StartRace();

                    // The map's highscore object is requested once per match here when
                    // FB.IsLoggedIn holds; the last grand prix map also requests map id 20.
                    if (FB.IsLoggedIn && firstGetObjectHighscorePerMap)
                    {
                        FacebookManager.GetObjectHighscorePerMap(GameManager.CurrentMapID);
                        firstGetObjectHighscorePerMap = false;

                        if (GrandPrixManager.IsGrandPrix && GrandPrixManager.CurrentMapIndex == GrandPrixManager.MapList.Length - 1)
                        {
                            FacebookManager.GetObjectHighscorePerMap(20);
                        }
                    }
                }
                else if (raceStartDelay <= 0 && InGameTutorialManager.IsTutorial())
                {
                    InGameTutorialManager.HasMessage = true;
                }
            }
            else
            {
                // After 0 the delay keeps falling; below -1 the countdown counts as complete,
                // which also hides the start image in OnGUI and stops this branch.
                raceStartDelay -= Time.fixedDeltaTime;
                if (raceStartDelay < -1f)
                {
                    wasCompleteCount = true;
                    isStartedCounting = false;
                }
            }
        }

        // Starts the 3 s wait only after the star step finished.
        if (wasShowStar && timeShowFinishBoardCountdown > 0)
        {
            timeShowFinishBoardCountdown -= Time.fixedDeltaTime;
        }

        // With timeResizeRank going from 2 to 0: above 1, t = 2 - timeResizeRank runs 0 to 1 from
        // min to max; below 1, t = 1 - timeResizeRank runs 0 to 1 from max back to min. E.g. 1.5
        // left gives t = 0.5, halfway to max.
        if (timeResizeRank > 0)
        {
            timeResizeRank -= Time.fixedDeltaTime;
            // The glow turns 10 degrees per second of fixed time.
            angleRotateHighligh += Time.fixedDeltaTime * 10;
            if (timeResizeRank > 1)
            {
                ResizeRank(numberRankMinRect, numberRankMaxRect, (1 - timeResizeRank / 2) * 2);
                ResizeHighlight(highlightCuDrawMinRect, highlightCuDrawMaxRect, (1f - timeResizeRank / 2) * 2);
            }
            else
            {
                ResizeRank(numberRankMaxRect, numberRankMinRect, 1 - (timeResizeRank / 2) * 2);
                ResizeHighlight(highlightCuDrawMaxRect, highlightCuDrawMinRect, 1f - (timeResizeRank / 2) * 2);
            }
        }

        // One second after the result board first shows a top-three finish, the transfer length
        // becomes 0.2 s per 10 gold: 100 gold gives 2 s.
        if (launchMoveGoldCountdown > 0)
        {
            launchMoveGoldCountdown -= Time.fixedDeltaTime;
            if (launchMoveGoldCountdown <= 0)
            {
                moveGoldCountdownTime = (goldWin / 10f) * 0.2f;
                moveGoldLastChangeTime = moveGoldCountdownTime;
            }
        }

        if (moveGoldCountdownTime > 0)
        {
            moveGoldCountdownTime -= Time.fixedDeltaTime;

            // Every 0.2 s one gold icon flies from the row's gold spot to the player's standings
            // avatar with CompleteMoveGold as its callback, and goldDisplay drops by 10.
            if (moveGoldLastChangeTime - moveGoldCountdownTime >= 0.2f)
            {
                MovedImagesManager.PlayMoveImages(goldIconTex, goldPosRect[rankPlayer], imageStandingRects[rankPlayer], 0.5f, CompleteMoveGold);
                goldDisplay -= 10;
                moveGoldLastChangeTime = moveGoldCountdownTime;
            }

            // At the end the counters settle on exact values: nothing left to show and goldReward
            // equal to goldWin. wasMoveGold lets the result board show Next, and goldRewardObj is
            // passed to EffectManager.Hide.
            if (moveGoldCountdownTime <= 0)
            {
                wasMoveGold = true;
                goldDisplay = 0;
                goldReward = goldWin;
                moveGoldCountdownTime = 0;
                EffectManager.Hide(goldRewardObj, 1);
            }
        }
    }

    /// <summary>
    /// On regaining focus in a started offline, single-player, non-test race that has not ended,
    /// outside scene index 10, freezes time and opens the pause menu.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (GameManager.CurrentSceneIndex != 10 && GameModel.IsGameStarted && focusStatus && !NetworkControllerManager.HaveConnected() && !GameManager.IsInRaceTest && !WasEndGame && !WasEndGame && !GameManager.IsMultiplay)
        {
            Utility.ChangeTimeScale(0f);
            isGamePaused = focusStatus;
        }
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled or destroyed HUD stops receiving rank changes and back
    /// presses.
    /// </summary>
    private void OnEnable()
    {
        GameModel.OnRankChange += OnRankChange;
        GameManager.ClickedPhoneBackButton += ClickedBackButton;
    }

    private void OnDisable()
    {
        GameModel.OnRankChange -= OnRankChange;
        GameManager.ClickedPhoneBackButton -= ClickedBackButton;
    }

    /// <summary>
    /// Runs on every GUI event and draws in layers: spectator cover, flash and star overlays, then
    /// either the pre-race wait and countdown (returning early), or the HUD, end sequence,
    /// standings and notifications while not paused, or the pause menus; the reconnect cover comes
    /// last so it sits on top.
    /// </summary>
    private void OnGUI()
    {
        if (GameManager.IsInRaceTest)
        {
            return;
        }

        // Drawn first, so everything after appears over the spectator view.
        if (IsViewingOtherPlayer)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), viewCamTex, ScaleMode.ScaleAndCrop);
        }

        if (finalLapFlashTime > 0)
        {
            finalLapFlashTime -= Time.deltaTime;
            // Banner mode blinks: timeBetweenFlash falls from 1, the banner draws while it is
            // above 0.5, stays hidden until it reaches 0, then resets.
            if (!isRankNotify)
            {
                timeBetweenFlash -= Time.deltaTime;
                if (timeBetweenFlash > 0.5f)
                {
                    DrawFinalLapNotify();
                }
                else if (timeBetweenFlash <= 0)
                {
                    timeBetweenFlash = 1f;
                }
            }
            else
            {
                // Rank mode draws the glow rotated about its centre and rotates back right away so
                // later GUI is not rotated. When the 3 s flash ends, timeResizeRank = 2 starts the
                // grow-and-shrink in FixedUpdate.
                angleRotateHighligh += Time.deltaTime * 10;
                GUIUtility.RotateAroundPivot(angleRotateHighligh, highlightCuDrawrect.center);
                GUI.DrawTexture(highlightCuDrawrect, numberHighlightTex);
                GUIUtility.RotateAroundPivot(-angleRotateHighligh, highlightCuDrawrect.center);
                DrawFinalLapNotify();

                if (finalLapFlashTime <= 0)
                {
                    timeResizeRank = 2;
                }
            }
        }

        // The star panel draws for showStarTime seconds regardless of the pause state.
        if (showStarTime > 0)
        {
            showStarTime -= Time.deltaTime;
            DrawShowStar();
        }

        styleTimeTexSkin = timeTextStyle;
        if (GameManager.CurrentSceneIndex == 4 || GameManager.CurrentSceneIndex == 6)
        {
            styleTimeTexSkin = timeTextStyle;
        }

        // Before the game starts: while online and the countdown has not begun, a full-screen wait
        // cover with a caption by game mode; once counting, the number images. Nothing else is
        // drawn until GameModel.IsGameStarted.
        if (!GameModel.IsGameStarted && !WasEndGame)
        {
            if (PhotonNetwork.connected && !WasEndGame && !IsStartedCounting && !wasCompleteCount)
            {
                GUI.DrawTexture(fullScreenRect, waitingForNetworkPlayerBG);
                if (GameModel.CurrentGameMode == GAME_MODE.RACE)
                {
                    GUI.Label(fullScreenRect, "Waiting for other players", skin.GetStyle("MiddleCenterBigLabel"));
                }
                else
                {
                    GUI.Label(fullScreenRect, "Filling Gas", skin.GetStyle("MiddleCenterBigLabel"));
                }
            }

            // Image 0 for 3 to 2 s, 1 for 2 to 1 s, 2 for 1 to 0 s, each with the ring rotated by
            // angleRotateNumber about the same centre.
            if (IsStartedCounting && raceStartDelay < 3)
            {
                if (raceStartDelay > 2f)
                {
                    GUI.DrawTexture(countingRect, countingNumberTexes[0]);
                }
                else if (raceStartDelay > 1)
                {
                    GUI.DrawTexture(countingRect, countingNumberTexes[1]);
                }
                else if (raceStartDelay > 0)
                {
                    GUI.DrawTexture(countingRect, countingNumberTexes[2]);
                }

                GUIUtility.RotateAroundPivot(angleRotateNumber, countingRect.center);
                GUI.DrawTexture(countingRect, circularRoundNumberTex);
                GUIUtility.RotateAroundPivot(-angleRotateNumber, countingRect.center);
            }
            return;
        }
        // The white cover is drawn before the HUD, so the controls stay visible on top of it.
        if (HasDrawBlind)
        {
            DrawBlindPlayer(PowerBlindValue);
        }

        if (!isGamePaused)
        {

            // The start image stays from 0 down to -1 s: race mode shows countingNumberTexes[3]
            // and deathmatch killThemAllTex.
            if (raceStartDelay > -1)
            {
                if (GameModel.CurrentGameMode == GAME_MODE.RACE)
                {
                    GUI.DrawTexture(goCountingRect, countingNumberTexes[3]);
                }

                if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                {
                    GUI.DrawTexture(killThemAllRect, killThemAllTex);
                }
            }

            // Hide if end game
            if (!GameModel.IsEndMatch())
            {
                // The clock shows elapsed time in race mode and remaining time in deathmatch as
                // minutes:seconds:hundredths; e.g. 75.43 s gives 01:15:43. It is hidden during
                // grand prix awards and until the countdown completes.
                if (!isShowAwardGrandPrix && wasCompleteCount)
                {
                    float timeToShow = GameModel.MatchTime;
                    if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                    {
                        timeToShow = GameModel.DeathmatchDuration - GameModel.MatchTime;
                    }

                    string time = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt(timeToShow / 60), Mathf.FloorToInt(timeToShow % 60), Mathf.FloorToInt((timeToShow % 1) * 100));
                    ShadowAndOutline.DrawOutline(timeRect, time, styleTimeTexSkin, Color.black, Color.white, 1f);
                }

                // Controls are drawn only while the player car is alive, not dying and not
                // finished; otherwise a top-three position shows its rank number.
                if (!GameModel.PlayerCar.IsDied && !GameModel.PlayerCar.IsDying && !GameModel.PlayerCar.IsFinished)
                {
                    DrawResetButton();
                    DrawDPad();
                    DrawDodgeButton();
                    DrawModifierButtonSkill();
                    DrawUseSkillButton();
                    DrawCurentUnitStatusNoButton();
                    // Pad highlights for control type 2 at 80% opacity; the colour is reset right
                    // after so later drawing is opaque.
                    GUI.color = opacity80Color;
                    if (isDrawingDpadLeft && InputManager.ControlType == 2)
                    {
                        GUI.DrawTexture(dPadLeftBGRect, dpadTexLeftHighligh);
                    }
                    if (isDrawingDpadRight && InputManager.ControlType == 2)
                    {
                        GUI.DrawTexture(dPadRightBGRect, dpadTexRightHighlight);
                    }
                    GUI.color = defaultColor;
                    // With nitro in stock the button is clickable; with none, a car that
                    // auto-fills nitro shows the refill countdown.
                    if (HaveDrawNitroButton)
                    {
                        DrawNitroButton();
                    }
                    else if (GameModel.PlayerCar.HasAutoFillNitro)
                    {
                        DrawNitroCountdown();
                    }

                    if (GameModel.PlayerCar.HasReflectAbility)
                    {
                        DrawReflectIcon();
                    }

                    if (TargetingAmmunition != null)
                    {
                        DrawTargetingAmmunition();
                    }
                }
                // Ranking
                else if (GameModel.PlayerCar.PositionMultiplay < 4 && GameModel.PlayerCar.PositionMultiplay >= 1)
                {
                    // PositionMultiplay is 1-based; only places 1 to 3 have a number image, at
                    // index position - 1.
                    GUI.DrawTexture(numberRankRect, numbeRankTex[GameModel.PlayerCar.PositionMultiplay - 1]);
                }
            }
            else
            {
                // At match end the player's rank is read once, and the first pass plays one voice
                // clip: victory for first place, otherwise the other clip only when online;
                // voiceActorIndex picks the _T or _P recording.
                if (rankOfPlayer == -1)
                {
                    rankOfPlayer = GameModel.ResultCar.IndexOf(GameModel.PlayerCar);
                }
                if (!WasEndGame)
                {
                    WasEndGame = true;
                    if (rankOfPlayer == 0)
                    {
                        if (voiceActorIndex == 0) SoundManager.PlayClipEnum(SoundClipEnum.victory_T, 0f, GameModel.PlayerCar.carTransform);
                        else SoundManager.PlayClipEnum(SoundClipEnum.victory_P, 0f, GameModel.PlayerCar.carTransform);
                    }
                    else
                    {
                        if (PhotonNetwork.connected)
                        {
                            if (voiceActorIndex == 0) SoundManager.PlayClipEnum(SoundClipEnum.youjustgotlucky_T, 0f, GameModel.PlayerCar.carTransform);
                            else SoundManager.PlayClipEnum(SoundClipEnum.youjustgotlucky_P, 0f, GameModel.PlayerCar.carTransform);
                        }
                    }
                }

                // Top-three finishers not among the dead cars get the 3 s rank badge; everyone
                // else skips straight past it. wasLaunchShowRank keeps the coroutine from starting
                // again on later GUI events.
                if (rankOfPlayer <= 2 && rankOfPlayer >= 0 && !wasShowRank && !GameModel.DeadCars.Contains(GameModel.PlayerCar) && !wasLaunchShowRank)
                {
                    staticScript.StartCoroutine(_LaunchShowRank());
                }
                else if (!wasLaunchShowRank)
                {
                    WasShowRank = true;
                }

                // During the resize the glow and rank number are drawn from the rects FixedUpdate
                // is animating.
                if (timeResizeRank > 0 && rankOfPlayer < 3 && rankOfPlayer >= 0)
                {
                    GUIUtility.RotateAroundPivot(angleRotateHighligh, highlightCuDrawrect.center);
                    GUI.DrawTexture(highlightCuDrawrect, numberHighlightTex);
                    GUIUtility.RotateAroundPivot(-angleRotateHighligh, highlightCuDrawrect.center);
                    GUI.DrawTexture(numberRankRect, numbeRankTex[rankOfPlayer]);
                }

                // The star step starts once the rank step is over, and only once.
                if (!wasShowStar && wasShowRank && !wasLaunchShowStar)
                {
                    staticScript.StartCoroutine(_LaunchShowStar());
                }

                // After the stars and the 3 s delay, exactly one board is drawn: the result board
                // until Next selects the score board or the grand prix board.
                if (wasShowStar)
                {
                    if (timeShowFinishBoardCountdown <= 0)
                    {
                        if (!showHighscore && !showGrandPrixScoreBoard)
                        {
                            DrawResultMatch();
                        }
                        else if (showHighscore)
                        {
                            DrawScore();
                        }
                        else if (showGrandPrixScoreBoard)
                        {
                            DrawGrandPrixScoreBoard();
                        }
                    }
                }
            }

            // Standings are hidden during grand prix awards and the in-game tutorial; they show
            // live ranks during play and the result order after the end.
            if (!isShowAwardGrandPrix && !GameModel.IsInGameTutorial)
            {
                if (!GameModel.IsEndMatch())
                {
                    // Deathmatch
                    if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                    {
                        DrawDeathmatchInfo();
                    }
                    DrawStanding();
                }
                else if (WasEndGame)
                {
                    DrawStanding();
                }
            }

            // The lotto box shows while the car's skill form is changing.
            if (GameModel.PlayerCar.isSkillChangedForm && !isShowAwardGrandPrix && !GameModel.PlayerCar.IsDied)
            {
                DrawLottoSkillBox();
            }

            // Wrong way
            if (GameModel.PlayerCar.IsGoBack && !WasEndGame && !GameModel.PlayerCar.IsDied)
            {
                DrawWrongWay();
            }
            // Notification
            if (messagesNotification.Count > 0)
            {
                // A message with no time left gets a fresh 5 s; the head message is drawn while
                // time remains and is removed with its colour when time runs out.
                if (timeShowNotification <= 0)
                {
                    timeShowNotification = 5f;
                }
                else
                {
                    DrawNotification(messagesNotification[0], messageNotificationColors[0]);
                    timeShowNotification -= Time.deltaTime;
                    if (timeShowNotification <= 0)
                    {
                        messagesNotification.RemoveAt(0);
                        messageNotificationColors.RemoveAt(0);
                    }
                }
            }

            // PAUSE BUTTON
            if (!IsLaunchingShowRank && !IsLaunchingShowStar)
            {
                // Hidden while the rank badge or star animation is running.
                DrawPauseButton();
            }
        }
        else
        {
            // Paused: index 0 shows the pause menu or its restart confirmation, 1 the option menu.
            switch (pauseMenuIndex)
            {
                case 0:
                    if (!isYesNo)
                    {
                        DrawPauseMenu();
                    }
                    else
                    {
                        DrawYesNo();
                    }
                    break;

                case 1:
                    DrawOptionMenu();
                    break;
            }
        }

        // Drawn last so it covers everything, including the pause menus.
        if (isShowReconnectNotify)
        {
            GUI.DrawTexture(fullScreenRect, waitingForNetworkPlayerBG);
            GUI.Label(fullScreenRect, "Reconnecting", skin.GetStyle("MiddleCenterBigLabel"));
        }
    }

    /// <summary>
    /// Draws the outline pass with white and the message colour, then the plain label on top.
    /// </summary>
    private void DrawNotification(string message, Color messageColor)
    {
        ShadowAndOutline.DrawOutline(notificationRect, message, msStyle, Color.white, messageColor, 2f);
        GUI.Label(notificationRect, message, msStyle);
    }

    /// <summary>
    /// Convenience overloads: the colour defaults to (0.082, 0.502, 0.502, 1) and isLocalOnly to
    /// false.
    /// </summary>
    public void AddNotifications(string message, bool shouldSendMessageToNetwork)
    {
        AddNotifications(message, shouldSendMessageToNetwork, new Color(0.08235294f, 0.5019608f, 0.5019608f, 1f));
    }

    public void AddNotifications(string message, bool shouldSendMessageToNetwork, Color messageColor)
    {
        AddNotifications(message, shouldSendMessageToNetwork, messageColor, false);
    }

    public void AddNotifications(string message, bool shouldSendMessageToNetwork, bool isLocalOnly)
    {
        AddNotifications(message, shouldSendMessageToNetwork, new Color(0.08235294f, 0.5019608f, 0.5019608f, 1f), isLocalOnly);
    }

    /// <summary>
    /// Replaces any queued message, so only the newest shows, with a fresh 5 s. When connected,
    /// asked to send, not local-only and not a dodge result, it also sends "r_g_b_a_message" to the
    /// clients; e.g. white "Hi" becomes "1_1_1_1_Hi".
    /// </summary>
    public void AddNotifications(string message, bool shouldSendMessageToNetwork, Color messageColor, bool isLocalOnly)
    {
        messagesNotification.Clear();
        messagesNotification.Add(message);
        messageNotificationColors.Clear();
        messageNotificationColors.Add(messageColor);
        timeShowNotification = 5;
        if (NetworkControllerManager.HaveConnected() && shouldSendMessageToNetwork && !isLocalOnly && message != "Dodge Success" && message != "Dodge Fail")
        {
            NetworkControllerManager.SendNotificationToClient(messageColor.r + "_" + messageColor.g + "_" + messageColor.b + "_" + messageColor.a + "_" + message);
        }
    }

    /// <summary>
    /// Draws the HP bar, its numeric label and, in race mode, the lap counter. A change in integer
    /// health sets a new target width and restarts the 1 s animation from the fill width on screen
    /// now.
    /// </summary>
    private void DrawCurentUnitStatusNoButton()
    {
        int currentValue = (int)GameModel.PlayerCar.CurrentHealth;
        float percentHealth = currentValue / GameModel.PlayerCar.MaxHealth;
        if (lastHealth != currentValue)
        {
            hpBarTargetRect.width = percentHealth * MaxHpBarWidth;
            hpBarReachTargetCountdown = 1f;
            hpBarBeforeChangeRect = hpBarNoButtonRect;
        }

        GUI.DrawTexture(hpBarBgNoButtonRect, hpBarBgNoButtonTex);
        // While animating: the moving fill at half opacity, and the target width blinking with
        // alpha |(countdown x 5) mod 2 - 1|, e.g. 1 gives 0, 0.9 gives 0.5 and 0.8 gives 1, a 0.4
        // s cycle.
        if (hpBarTargetRect.width != hpBarNoButtonRect.width)
        {
            float tempFloat = 0.5f;
            GUI.color = new Color(1, 1, 1, tempFloat);
            GUI.DrawTexture(hpBarNoButtonRect, hpBarNoButtonTex);
            tempFloat = Mathf.Abs((hpBarReachTargetCountdown * 5) % 2 - 1);
            GUI.color = new Color(1, 1, 1, tempFloat);
            GUI.DrawTexture(hpBarTargetRect, hpBarNoButtonTex);
            GUI.color = Color.white;
        }
        else
        {
            GUI.DrawTexture(hpBarNoButtonRect, hpBarNoButtonTex);
        }

        GUI.Label(hpBarLabelRect, currentValue + "/" + GameModel.PlayerCar.MaxHealth, hpLabelStyle);

        if (GameModel.CurrentGameMode == GAME_MODE.RACE)
        {
            // The lap is capped at LapNo, so a car past its last lap shows 3 / 3 rather than 4 /
            // 3.
            string _timeSeconds2 = (GameModel.PlayerCar.Lap > GameModel.LapNo ? GameModel.LapNo : GameModel.PlayerCar.Lap) + " / " + GameModel.LapNo;
            ShadowAndOutline.DrawOutline(lapLabelRect, _timeSeconds2, lapTextStyle, Color.black, Color.white, 1f);
            GUI.Label(lapLabelRect, _timeSeconds2, lapTextStyle);
        }
        // Stored after drawing, so the next call can tell whether health changed.
        lastHealth = currentValue;
    }

    /// <summary>
    /// Draws the final standings with GUILayout inside resultMatchRect: a spacer, a header row,
    /// then one row per result car with place, name, tank, time or score, and gold. The first call
    /// fixes rankPlayer, the player's row starts the gold transfer, and Next appears only after the
    /// transfer, leading to the score board, the grand prix board, a scene load or the multiplayer
    /// end.
    /// </summary>
    private void DrawResultMatch()
    {
        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        int order = 0;

        if (firstShowResult)
        {
            rankPlayer = GameModel.ResultCar.IndexOf(GameModel.PlayerCar);
            firstShowResult = false;
        }

        GUIStyle playerStyle = resultMatchBoxStyle;

        GUIStyle tempTimeTextStyle = new GUIStyle(resultMatchBoxStyle);
        tempTimeTextStyle.alignment = TextAnchor.MiddleCenter;

        GUI.DrawTexture(resultMatchTexRect, resultMatchBG);

        // A rank outside the five rows is logged and pauses the editor through Debug.Break;
        // drawing continues.
        if (rankPlayer < 0 || rankPlayer >= rowMatchBGRect.Length)
        {
            Debug.LogError("Wrong rank: " + rankPlayer);
            Debug.Break();
        }

        GUILayout.BeginArea(resultMatchRect);
        GUILayout.BeginHorizontal();

        GUILayout.Box(string.Empty, playerStyle, GUILayout.MinHeight(resultMatchRect.height / resultRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / resultRatioTitle));

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        GUILayout.Box(string.Empty, playerStyle, GUILayout.MinWidth(resultMatchRect.width / 20), GUILayout.MaxWidth(resultMatchRect.width / 20), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

        GUILayout.Box(string.Empty, playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNumberWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNumberWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

        GUILayout.Box("DRIVER", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNameRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

        GUILayout.Box("TANK", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNameButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameButtonWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

        if (GameModel.CurrentGameMode == GAME_MODE.RACE)
        {
            GUILayout.Box("TIME", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));
        }
        else
        {
            GUILayout.Box("SCORE", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));
        }

        GUILayout.Box("GOLD", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

        GUILayout.EndHorizontal();

        for (int i = 0; i < GameModel.ResultCar.Count; i++)
        {
            // Gold by place from Common.GoldWinBonus, doubled in multiplayer; order stops at 4, so
            // sixth and later rows reuse the fifth entry.
            int goldFromSegment = Common.GoldWinBonus[order];
            if (GameManager.IsMultiplay)
            {
                goldFromSegment = 2 * Common.GoldWinBonus[order];
            }

            // The player's row is the car with ownerSide 0 offline, or the one matching this
            // client's NetworkNumber online.
            if ((!GameManager.IsMultiplay && GameModel.ResultCar[i].ownerSide == 0) || (GameManager.IsMultiplay && GameModel.ResultCar[i].ownerSide == GameManager.NetworkNumber))
            {
                playerStyle = resultMatchBoxPlayerStyle;

                namePlayer = GameModel.ResultCar[i].carName;

                // Top three start the transfer 1 s later; others mark it launched and finished at
                // once, so their Next button shows right away.
                if (!wasLaunchMoveGold && rankPlayer < 3)
                {
                    launchMoveGoldCountdown = 1f;
                    goldWin = Common.GoldWinBonus[order];
                    goldDisplay = Common.GoldWinBonus[order];
                    if (GameManager.IsMultiplay)
                    {
                        goldWin *= 2;
                        goldDisplay *= 2;
                    }
                    wasLaunchMoveGold = true;
                }
                else if (!wasLaunchMoveGold)
                {
                    wasLaunchMoveGold = true;
                    wasMoveGold = true;
                }

            }
            else
            {
                playerStyle = resultMatchBoxStyle;
            }
            playerStyle.alignment = TextAnchor.MiddleLeft;
            GUILayout.BeginHorizontal();

            // Row Counting
            GUILayout.Box(string.Empty, playerStyle, GUILayout.MinWidth(resultMatchRect.width / 20), GUILayout.MaxWidth(resultMatchRect.width / 20), GUILayout.MinHeight(resultMatchRect.height / resultRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / resultRatio2Title));

            // Row Order
            GUILayout.Box(string.Empty + (i + 1), playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNumberWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNumberWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));

            // Row Name
            GUILayout.Box(GameModel.ResultCar[i].carName, playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNameRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));

            // Row Tank
            GUILayout.Box(GameModel.ResultCar[i].carType, playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioNameButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameButtonWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));

            // FinishTime is whole seconds split into hours, minutes and seconds; e.g. 3725 gives
            // 01 : 02 : 05.
            int hours = GameModel.ResultCar[i].FinishTime / 3600;
            int minutes = (GameModel.ResultCar[i].FinishTime % 3600) / 60;
            int seconds = (GameModel.ResultCar[i].FinishTime % 3600) % 60;
            // In race mode a dead or disconnected car shows that word instead of a time;
            // deathmatch shows the score, centred.
            if (GameModel.CurrentGameMode == GAME_MODE.RACE)
            {
                if (!GameModel.ResultCar[i].IsDied && !GameModel.ResultCar[i].IsDisconnected)
                {
                    GUILayout.Box(string.Format("{0:00} : {1:00} : {2:00}", hours, minutes, seconds), playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
                }
                else if (GameModel.ResultCar[i].IsDied)
                {
                    GUILayout.Box("Dead", playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
                }
                else if (GameModel.ResultCar[i].IsDisconnected)
                {
                    GUILayout.Box("Disconnect", playerStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
                }
            }
            else
            {
                GUILayout.Box(GameModel.ResultCar[i].DeathmathScore.ToString(), tempTimeTextStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
            }

            // Alignment is set on the style object itself, so the gold cell switches to right and
            // then back to left for the next row.
            playerStyle.alignment = TextAnchor.MiddleRight;
            // Row Gold
            GUILayout.Box(goldFromSegment.ToString(), playerStyle, GUILayout.MinWidth(resultMatchRect.width / 9), GUILayout.MaxWidth(resultMatchRect.width / 9), GUILayout.MinHeight(resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));

            playerStyle.alignment = TextAnchor.MiddleLeft;
            GUILayout.EndHorizontal();

            order++;
            if (order > 4)
            {
                order = 4;
            }
        }

        // The buttons row only exists once the end of game is recorded.
        if (WasEndGame)
        {
            GUILayout.BeginHorizontal();

            GUILayout.Box(string.Empty, playerStyle, GUILayout.MinHeight(resultMatchRect.height / resultBetweenBoardButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultBetweenBoardButtonHeight));

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / resultRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioButtonHeight), GUILayout.MinWidth(resultMatchRect.width / 2.6f), GUILayout.MaxWidth(resultMatchRect.width / 2.6f));

            // Next appears after the transfer finished and while ClickNextResultButton is false.
            if (wasLaunchMoveGold && wasMoveGold && !clickNextResultButton && GUILayout.Button("Next", buttonResultStyle, GUILayout.MinWidth(resultMatchRect.width / resultRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / resultRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioButtonHeight)))
            {
                GameManager.StopSoundLoop();
                // Android, iPhone and WP8 players try to show an ad first.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
                {
                    GameManager.TryToDisplayAd(1);
                }
                // Offline single player saves, then shows the score board, or after deathmatch
                // loads scene index 1; multiplayer hands the rank to NetworkControllerManager;
                // grand prix prepares its board.
                if (!GameModel.IsGrandPrix)
                {
                    if (!GameManager.IsMultiplay)
                    {
                        PlayerData.SaveProfile(GameManager.ProfileID);
                        if (GameModel.CurrentGameMode != GAME_MODE.DEATHMATCH)
                        {
                            showHighscore = true;
                        }
                        else
                        {
                            GameManager.LoadScene(1);
                        }
                    }
                    else
                    {
                        NetworkControllerManager.EndGameMultiplay(rankPlayer);
                    }
                }
                else
                {
                    // Grand prix: builds the board data: previous rank order, this map's winning
                    // side, current finishing order by side and each row's previous total.
                    showGrandPrixScoreBoard = true;
                    isGrandRankUpdated = false;
                    lastGrandScores = new List<int>();
                    sortedSideByLastRank = new int[GameManager.NumberOfCarPerMatch];
                    // Inverts 1-based ranks per side into sides per rank.
                    for (int i = 0; i < GrandPrixManager.LastRanks.Length; i++)
                    {
                        sortedSideByLastRank[GrandPrixManager.LastRanks[i] - 1] = i;
                    }
                    GrandPrixManager.PlayerWinPerMap[GrandPrixManager.CurrentMapIndex] = GameModel.ResultCar[0].ownerSide;
                    sortedSideByCurrentRank = new int[GameManager.NumberOfCarPerMatch];
                    for (int i = 0; i < GameModel.ResultCar.Count; i++)
                    {
                        sortedSideByCurrentRank[i] = GameModel.ResultCar[i].carController.ownerSide;
                        lastGrandScores.Add(GrandPrixManager.GrandScores[sortedSideByCurrentRank[i]]);
                    }
                }
                // Called on every branch after the board choice is made.
                GameModel.EndMatch();
            }

            // Share is offered only in multiplayer and only when FB.IsLoggedIn holds.
            if (GameManager.IsMultiplay)
            {
                if (FB.IsLoggedIn && GUILayout.Button("Share", buttonScoreStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight)))
                {
                    FacebookManager.ShareHighscoreFacebookMultiplay(rankPlayer);
                }
            }

            GUILayout.EndHorizontal();
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// When FB.IsLoggedIn is false, shows only a button that calls FacebookManager.LoginFacebook.
    /// Otherwise it issues each request once in order (fetch the map object, post the player's
    /// score after that load ends, query scores after both end) and draws the board only when none
    /// is still loading.
    /// </summary>
    private void DrawScore()
    {
        if (!FB.IsLoggedIn)
        {
            GUI.DrawTexture(fbBGBtnRect, fbBGBtnTex);
            if (GUI.Button(fbBGBtnRect, string.Empty, skin.GetStyle("NoBGButton")))
            {
                FacebookManager.LoginFacebook(null);
            }
        }
        else
        {
            if (firstGetObjectHighscorePerMap)
            {
                FacebookManager.GetObjectHighscorePerMap(GameManager.CurrentMapID);
                firstGetObjectHighscorePerMap = false;
            }

            if (firstUpdateHighscoreMyself && !FacebookManager.IsLoadingObjectHighscorePerMap)
            {
                FacebookManager.UpdateHighscore(GameModel.ScoreByCar(GameModel.PlayerCar), GameManager.CurrentMapID);
                firstUpdateHighscoreMyself = false;
            }

            if (firstQueryHighscore && !FacebookManager.IsUpdatingScoreMyself && !FacebookManager.IsLoadingObjectHighscorePerMap)
            {
                FacebookManager.QueryHighscore(GameManager.CurrentMapID);
                firstQueryHighscore = false;
            }

            if (!FacebookManager.IsLoadingObjectHighscorePerMap && !FacebookManager.IsLoadingScore && !FacebookManager.IsUpdatingScoreMyself)
            {
                DrawScoreDetail();
            }
        }
    }

    /// <summary>
    /// One-shot guards for the requests in FixedUpdate, DrawScore and the grand prix board;
    /// ResetDataOfPrevMatch re-arms them.
    /// </summary>
    private bool firstGetObjectHighscorePerMap = true;
    private bool firstUpdateHighscoreMyself = true;
    private bool firstQueryHighscore = true;
    /// <summary>
    /// The top entries are read once per match on the first drawing.
    /// </summary>
    private bool firstShowScore = true;
    private List<object> highScoreEntry = new List<object>();
    /// <summary>
    /// The player's score as found among the top entries, used by Share; it keeps its last value
    /// when the player is not listed.
    /// </summary>
    private int highScoreOfPlayer;
    /// <summary>
    /// Draws up to five top entries from FacebookManager.GetTop5EntryScrore with the player's row
    /// highlighted, then blank rows, a spacer and the Next and Share buttons.
    /// </summary>
    private void DrawScoreDetail()
    {
        int order = 0;
        if (firstShowScore)
        {
            highScoreEntry = FacebookManager.GetTop5EntryScrore();
            firstShowScore = false;
        }

        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        GUI.DrawTexture(resultMatchTexRect, scoreBG);

        GUILayout.BeginArea(resultMatchRect);
        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / scoreRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioTitle));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultTitleBoxStyle, GUILayout.MinHeight(resultMatchRect.height / scoreRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / scoreRatio2Title), GUILayout.MinWidth(resultMatchRect.width / 9), GUILayout.MaxWidth(resultMatchRect.width / 9));

        GUILayout.Box("No.", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / scoreRatio2Title));

        GUILayout.Box("NAME", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / scoreRatio2Title));

        GUILayout.Box("SCORE", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / scoreRatio2Title));
        GUILayout.EndHorizontal();

        // Draw Data
        for (int i = 0; i < highScoreEntry.Count; i++)
        {
            // order ends as the index of the last drawn entry, 0 when there are none, or 5 when
            // more than five exist.
            order = i;
            if (order >= 5)
            {
                break;
            }

            GUIStyle tempContentStyle = resultMatchBoxStyle;

            if (FacebookUtils.GetIDFromEntry(highScoreEntry[i]) == FB.UserId)
            {
                tempContentStyle = resultMatchBoxPlayerStyle;
                highScoreOfPlayer = Convert.ToInt32(FacebookUtils.GetHighscoreFromEntry(highScoreEntry[i]));
            }
            else
            {
                tempContentStyle = resultMatchBoxStyle;
            }

            tempContentStyle.alignment = TextAnchor.MiddleLeft;

            GUILayout.BeginHorizontal();
            GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MinWidth(resultMatchRect.width / 9), GUILayout.MaxWidth(resultMatchRect.width / 9));

            GUILayout.Box(rankStrings[i + 1], tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));

            GUILayout.Box(FacebookUtils.GetUsernameFromEntry(highScoreEntry[i]), tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));

            GUILayout.Box(Convert.ToInt32(FacebookUtils.GetHighscoreFromEntry(highScoreEntry[i])) + (string.Empty), tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));

            GUILayout.EndHorizontal();
        }

        // Draw Empty
        for (int i = order; i < 4; i++)
        {
            // Blank rows run from order up to 3; e.g. three entries leave order at 2 and add two
            // blank rows, and five or more entries add none.
            GUIStyle tempContentStyle = resultMatchBoxStyle;

            GUILayout.BeginHorizontal();
            GUILayout.Box(string.Empty, tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
            GUILayout.Box(string.Empty, tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
            GUILayout.Box(string.Empty, tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
            GUILayout.EndHorizontal();
        }

        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / resultBetweenBoardButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultBetweenBoardButtonHeight));

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MinWidth(resultMatchRect.width / 3.8f), GUILayout.MaxWidth(resultMatchRect.width / 3.8f));
        // Next saves the profile and loads scene index 1.
        if (!clickNextScoreButton && GUILayout.Button("Next", buttonScoreStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight)))
        {
            PlayerData.SaveProfile(GameManager.ProfileID);
            GameManager.LoadScene(1);
        }

        // Share posts highScoreOfPlayer for the current map.
        if (GUILayout.Button("Share", buttonScoreStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight)))
        {
            FacebookManager.ShareHighscoreFacebook(highScoreOfPlayer, GameManager.CurrentMapID);
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Draws grand prix standings: nothing while the camera slides; each row shows the side's
    /// place, racer name, tank name and score. The first Next re-sorts by overall rank; a later
    /// Next leaves the grand prix when awards are showing, or otherwise lets GrandPrixManager end
    /// the map.
    /// </summary>
    private void DrawGrandPrixScoreBoard()
    {
        if (isSliderCameraGrandPrix)
        {
            return;
        }

        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        GUI.DrawTexture(resultMatchTexRect, scoreBG);

        GUILayout.BeginArea(resultMatchRect);
        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / grandRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / grandRatioTitle));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Space(resultMatchRect.width / 10);
        GUILayout.Box(string.Empty, resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / 9), GUILayout.MaxWidth(resultMatchRect.width / 9), GUILayout.MinHeight(resultMatchRect.height / grandRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / grandRatio2Title));
        GUILayout.Box("DRIVER", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / 4), GUILayout.MaxWidth(resultMatchRect.width / 4), GUILayout.MinHeight(resultMatchRect.height / grandRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / grandRatio2Title));
        GUILayout.Box("TANK", resultTitleBoxStyle, GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxWidth(resultMatchRect.width / 3.5f), GUILayout.MinWidth(resultMatchRect.width / 3.5f), GUILayout.MaxHeight(resultMatchRect.height / grandRatio2Title));
        GUILayout.Box("SCORE", resultTitleBoxStyle, GUILayout.MinWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / grandRatio2Title), GUILayout.MaxHeight(resultMatchRect.height / grandRatio2Title));
        GUILayout.EndHorizontal();

        for (int i = 0; i < GameManager.NumberOfCarPerMatch; i++)
        {
            GUILayout.BeginHorizontal();

            GUIStyle tempContentStyle = resultMatchBoxStyle;
            int sideID = sortedSideByCurrentRank[i];
            int sideType = GrandPrixManager.TankTypeList[sideID];
            int sideUpgrade = GrandPrixManager.UpgradeList[sideID];

            // Side 0 is the player; its row index is kept in rankGrandprix.
            if (sideID == 0)
            {
                rankGrandprix = i;
                tempContentStyle = resultMatchBoxPlayerStyle;
            }
            else
            {
                tempContentStyle = resultMatchBoxStyle;
            }
            tempContentStyle.alignment = TextAnchor.MiddleLeft;
            GUILayout.Space(resultMatchRect.width / 10);
            GUILayout.Box(rankStrings[i + 1], tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / 9), GUILayout.MaxWidth(resultMatchRect.width / 9), GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
            GUILayout.Box(GrandPrixManager.RacersName[sideID], tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / 4), GUILayout.MaxWidth(resultMatchRect.width / 4), GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
            GUILayout.Box(Common.GetTankName(sideType, sideUpgrade), tempContentStyle, GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxWidth(resultMatchRect.width / 3.5f), GUILayout.MinWidth(resultMatchRect.width / 3.5f), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));

            // Before the update the score reads previous total plus this place's award, e.g. "120
            // + 25"; afterwards the stored total.
            if (!isGrandRankUpdated)
            {
                GUILayout.Box(lastGrandScores[i] + " + " + GrandPrixManager.scoreAwards[i], tempContentStyle,
                    GUILayout.MinWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioRowWidth),
                    GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
            }
            else
            {
                GUILayout.Box(GrandPrixManager.GrandScores[sideID].ToString(), tempContentStyle, GUILayout.MinWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MinHeight(resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
            }
            GUILayout.EndHorizontal();
        }



        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / resultBetweenBoardButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultBetweenBoardButtonHeight));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, resultMatchBoxStyle, GUILayout.MinHeight(resultMatchRect.height / grandRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioButtonHeight), GUILayout.MinWidth(resultMatchRect.width / 2.8f), GUILayout.MaxWidth(resultMatchRect.width / 2.8f));
        if (!clickNextGrandButton && GUILayout.Button("Next", buttonScoreStyle, GUILayout.MinWidth(resultMatchRect.width / grandRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / grandRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioButtonHeight)))
        {
            if (!isGrandRankUpdated)
            {
                isGrandRankUpdated = true;

                // Rebuilds the row order from 1-based overall ranks per side.
                sortedSideByCurrentRank = GrandPrixManager.GrandRanks;
                sortedSideByCurrentRank = new int[GameManager.NumberOfCarPerMatch];
                for (int i = 0; i < GrandPrixManager.GrandRanks.Length; i++)
                {
                    int r_index = i;
                    sortedSideByCurrentRank[GrandPrixManager.GrandRanks[i] - 1] = r_index;
                }
            }
            else if (isShowAwardGrandPrix)
            {
                // Leaving awards saves the profile and loads scene index 2; the login and score
                // requests below are also run on that click.
                isShowAwardGrandPrix = false;
                PlayerData.SaveProfile(GameManager.ProfileID);

                GameManager.LoadScene(2);

                if (!FB.IsLoggedIn)
                {
                    GUI.DrawTexture(fbBGBtnRect, fbBGBtnTex);
                    if (GUI.Button(fbBGBtnRect, string.Empty, skin.GetStyle("NoBGButton")))
                    {
                        FacebookManager.LoginFacebook(null);
                    }
                }
                else
                {
                    if (firstGetObjectHighscorePerMap)
                    {
                        FacebookManager.GetObjectHighscorePerMap(20);
                        firstGetObjectHighscorePerMap = false;
                    }

                    if (firstUpdateHighscoreMyself && !FacebookManager.IsLoadingObjectHighscorePerMap)
                    {
                        FacebookManager.UpdateHighscore(GrandPrixManager.GrandScoreForShare, 20);
                        firstUpdateHighscoreMyself = false;
                    }

                    if (firstQueryHighscore && !FacebookManager.IsUpdatingScoreMyself && !FacebookManager.IsLoadingObjectHighscorePerMap)
                    {
                        FacebookManager.QueryHighscore(20);
                        firstQueryHighscore = false;
                    }
                }
            }
            else
            {
                // Ends the map through the platinum or regular path of GrandPrixManager.
                if (GrandPrixManager.IsGrandPrixPlatium)
                {
                    GrandPrixManager.EndMatchPlatium();
                }
                else
                {
                    GrandPrixManager.EndMatch();
                }
            }
        }

        // Share posts GrandPrixManager.GrandScoreForShare under map id 20 while awards are
        // showing.
        if (IsShowAwardGrandPrix)
        {
            if (GUILayout.Button("Share", buttonScoreStyle, GUILayout.MinWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MinHeight(resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight)))
            {
                FacebookManager.ShareHighscoreFacebook(GrandPrixManager.GrandScoreForShare, 20);
            }
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Draws the skill cluster and the mana gauge, picking one of 19 frames by mana percent: index
    /// = percent / (100 / 19), e.g. 50% gives 9 and 95% gives 18, and an index of 19 or more is not
    /// drawn. When mana covers the skill cost, it adds an overlay alternating frames 17 and 18 each
    /// second and the clickable ready button.
    /// </summary>
    private void DrawUseSkillButton()
    {
        if (InputManager.ControlType == 2)
        {
            GUI.DrawTexture(skillGroupRect, skillTouchButtonTex);
        }
        else
        {
            GUI.DrawTexture(skillGroupRect, skillButtonTex);
        }

        // Integer percent, truncated; e.g. 37.9 mana out of 100 gives 37.
        int percent = (int)(GameModel.PlayerCar.CurrentMana * 100 / GameModel.PlayerCar.MaxMana);

        int gaugeIndex = (int)((float)percent / (100f / 19));

        if (gaugeIndex >= 0 && gaugeIndex < 19)
        {
            GUI.DrawTexture(skillGaugeRect, gaugeTexes[gaugeIndex], ScaleMode.ScaleToFit);
        }

        if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.CurrentSkill.ManaCost)
        {
            if (!_isHighLight)
            {
                GUI.DrawTexture(skillGaugeRect, gaugeTexes[17], ScaleMode.ScaleToFit);
            }
            else
            {
                GUI.DrawTexture(skillGaugeRect, gaugeTexes[18], ScaleMode.ScaleToFit);
            }

            _timeDisplayHightlight -= Time.deltaTime;
            if (_timeDisplayHightlight < 0)
            {
                _isHighLight = !_isHighLight;
                _timeDisplayHightlight = 1;
            }
            if (GUI.Button(useMainSkillRect, readySkillButtonTex, skin.GetStyle("NoBGButton")))
            {
                UseSkill();
            }
        }
    }

    /// <summary>
    /// Fires the current skill, plays the fire sound and, in a tutorial waiting for input, reports
    /// the current phase as done.
    /// </summary>
    public void UseSkill()
    {
        GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.CurrentSkill);
        SoundManager.PlayClipEnum(SoundClipEnum.tankfire);

        if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
        {
            InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialCurPhase);
        }
    }

    /// <summary>
    /// Shows the icon of the skill form cycling in the lotto box; any other form leaves just the
    /// background.
    /// </summary>
    private void DrawLottoSkillBox()
    {
        GUI.DrawTexture(bgLottoSkillRect, bgLottoModifierTex);
        switch (GameModel.PlayerCar.lottoingSkillForm)
        {
            case SkillForm.Drop:
                GUI.DrawTexture(lottoSkillRect, dropModifierTex);
                break;
            case SkillForm.Homing:
                GUI.DrawTexture(lottoSkillRect, homingModifierTex);
                break;
            case SkillForm.Global:
                GUI.DrawTexture(lottoSkillRect, globalModifierTex);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Online it stops the player's engine and leaves timeScale alone; offline it sets timeScale to
    /// 0. Both open the pause menu and light the icon for 0.25 s. Not drawn in scene index 10.
    /// </summary>
    private void DrawPauseButton()
    {
        if (GameManager.CurrentSceneIndex != 10)
        {
            if (GUI.Button(pauseButtonRect, hasHightlightPauseButton ? pauseButtonHighlightTex : pauseButtonTex, skin.GetStyle("NoBGButton")))
            {
                {
                    if (NetworkControllerManager.HaveConnected())
                    {
                        GameModel.PlayerCar.StopEngine();
                        isGamePaused = true;
                        hasHightlightPauseButton = true;
                        highlightPauseButtonCountdown = 0.25f;
                    }
                    else
                    {
                        Utility.ChangeTimeScale(0);
                        isGamePaused = true;
                        hasHightlightPauseButton = true;
                        highlightPauseButtonCountdown = 0.25f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores timeScale to 1 first, then resets the car: ResetCar(1f) outside deathmatch,
    /// SelfReset in deathmatch; the icon is lit for 0.25 s.
    /// </summary>
    private void DrawResetButton()
    {
        if (GUI.Button(resetButtonRect, hasHightlightResetButton ? resetButtonHighlightTex : resetButtonTex, skin.GetStyle("NoBGButton")))
        {
            Utility.ChangeTimeScale(1);
            if (GameModel.CurrentGameMode != GAME_MODE.DEATHMATCH)
            {
                GameModel.PlayerCar.ResetCar(1f);
            }
            else
            {
                GameModel.PlayerCar.SelfReset();
            }
            hasHightlightResetButton = true;
            highlightResetButtonCountdown = 0.25f;
        }
    }

    /// <summary>
    /// isYesNo swaps the pause menu for the restart confirmation; controlType is the option menu's
    /// unsaved control choice.
    /// </summary>
    private bool isYesNo = false;
    private int controlType = 0;
    /// <summary>
    /// Yes restarts the scene at timeScale 1 (with an ad attempt on mobile) unless in scene index
    /// 10, where it only plays a refusal sound; No returns to the pause menu.
    /// </summary>
    private void DrawYesNo()
    {
        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        GUI.DrawTexture(yesnoBGRect, optionMenuBGTex);
        GUI.Label(yesnoLabelRect, "Do You Want To Restart?", yesNoLabelStyle);

        GUI.DrawTexture(yesButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(yesButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            GameManager.StopSoundLoop();
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
            isYesNo = false;
            if (GameManager.CurrentSceneIndex != 10)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
                {
                    GameManager.TryToDisplayAd(2);
                }
                Utility.ChangeTimeScale(1);
                GameManager.ResetScene();
            }
            else
            {
                SoundManager.PlayClipEnum(SoundClipEnum.bad);
            }
        }
        GUI.Label(yesButtonRect, "Yes", skin.GetStyle("PauseMenuButtonLabelWhite"));

        GUI.DrawTexture(noButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(noButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
            isGamePaused = true;
            isYesNo = false;
        }
        GUI.Label(noButtonRect, "No", skin.GetStyle("PauseMenuButtonLabelWhite"));
    }

    /// <summary>
    /// Four buttons, each a texture, an invisible button and a label. Resume undoes what pausing
    /// did for the connection state; Option copies current settings into the working fields;
    /// Restart opens the confirmation offline only, with a disabled label online; Exit rewards a
    /// finished car, restores timeScale and leaves the match.
    /// </summary>
    private void DrawPauseMenu()
    {
        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        GUI.DrawTexture(resumeButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(resumeButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            if (NetworkControllerManager.HaveConnected())
            {
                GameModel.PlayerCar.StartEngine();
                isGamePaused = false;
            }
            else
            {
                Utility.ChangeTimeScale(1);
                isGamePaused = false;
            }
        }
        GUI.Label(resumeButtonRect, "Resume", skin.GetStyle("PauseMenuButtonLabel"));

        GUI.DrawTexture(optionButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(optionButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            bgmVolume = SoundManager.bgmVolume;
            sfxVolume = SoundManager.sfxVolume;
            controlType = InputManager.ControlType;
            pauseMenuIndex = 1;
        }
        GUI.Label(optionButtonRect, "Option", skin.GetStyle("PauseMenuButtonLabel"));

        GUI.DrawTexture(restartButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(restartButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            if (!GameManager.IsMultiplay)
            {
                isYesNo = true;
            }
        }

        if (!GameManager.IsMultiplay)
        {
            GUI.Label(restartButtonRect, "Restart", skin.GetStyle("PauseMenuButtonLabel"));
        }
        else
        {
            GUI.Label(restartButtonRect, "Restart", skin.GetStyle("PauseMenuButtonDisableLabel"));
        }

        GUI.DrawTexture(quitButtonRect, pauseMenuLongButtonTex);
        if (GUI.Button(quitButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            if (GameModel.PlayerCar.IsFinished)
            {
                GameModel.RewardForMatch(true);
            }
            GameManager.StopSoundLoop();
            Utility.ChangeTimeScale(1);
            if (GameManager.IsMultiplay)
            {
                NetworkControllerManager.DisconnectInMultilModeByExit();
            }
            else
            {
                GameManager.LoadScene(1);
            }
        }
        GUI.Label(quitButtonRect, "Exit", skin.GetStyle("PauseMenuButtonLabel"));
    }

    /// <summary>
    /// Edits working copies: two 0 to 10 sliders and three control tiles whose highlighted texture
    /// marks the choice, each tile clickable only when not selected. Save commits volumes to
    /// SoundManager and PlayerPrefs, stores the control type and rebuilds rects for the new layout;
    /// Cancel reverts the choice.
    /// </summary>
    private void DrawOptionMenu()
    {
        GUI.DrawTexture(fullScreenRect, bgrBlackTex);

        GUI.DrawTexture(optionMenuRect, optionMenuBGTex);

        GUI.Label(bgmLabelRect, "BGM", optionLabelStyle);
        GUI.Label(sfxLabelRect, "SFX", optionLabelStyle);

        bgmVolume = GUI.HorizontalSlider(bgmBarRect, bgmVolume, 0, 10, horizontalSliderStyle, horizontalSliderThumbStyle);
        sfxVolume = GUI.HorizontalSlider(sfxBarRect, sfxVolume, 0, 10, horizontalSliderStyle, horizontalSliderThumbStyle);

        GUI.DrawTexture(bgmLineRect, bgmLineWhiteTex);
        GUI.Label(bgmOptionControlLabelRect, "CONTROL", optionLabelStyle);

        GUI.DrawTexture(tiltControlOptionRect, controlType == 1 ? typeControllerHighlightTexs[1] : typeControllerTexs[1]);
        if (controlType != 1 && GUI.Button(tiltControlOptionRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
            controlType = 1;
        }

        GUI.DrawTexture(buttonControlOptionRect, controlType == 0 ? typeControllerHighlightTexs[0] : typeControllerTexs[0]);
        if (controlType != 0 && GUI.Button(buttonControlOptionRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
            controlType = 0;
        }

        GUI.DrawTexture(noButtonControlOptionRect, controlType == 2 ? typeControllerHighlightTexs[2] : typeControllerTexs[2]);
        if (controlType != 2 && GUI.Button(noButtonControlOptionRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
            controlType = 2;
        }

        GUI.DrawTexture(saveOptionButtonRect, pauseMenuButtonTex);
        if (GUI.Button(saveOptionButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            SoundManager.bgmVolume = bgmVolume;
            SoundManager.sfxVolume = sfxVolume;
            SoundManager.UpdateVolume();
            PlayerPrefs.SetFloat("sfxSoundVolume", SoundManager.sfxVolume);
            PlayerPrefs.SetFloat("bgmSoundVolume", SoundManager.bgmVolume);
            // PHPHandler.ChangeControl is called only when the type actually changes.
            if (InputManager.ControlType != controlType)
            {
                PHPHandler.ChangeControl(controlType);
            }
            InputManager.ControlType = controlType;
            GameManager.TypeController = controlType;
            PlayerPrefs.SetInt("TypeController", GameManager.TypeController);
            {
                // Rects are rebuilt so the HUD matches the newly saved control type.
                InitRects(InputManager.ControlType);
            }
            pauseMenuIndex = 0;
        }
        GUI.Label(saveOptionButtonTextRect, "SAVE", saveCancelBtnStyle);

        GUI.DrawTexture(cancelOptionButtonRect, pauseMenuButtonTex);
        if (GUI.Button(cancelOptionButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
        {
            controlType = InputManager.ControlType;
            pauseMenuIndex = 0;
        }
        GUI.Label(cancelOptionButtonTextRect, "CANCEL", saveCancelBtnStyle);
    }

    /// <summary>
    /// Static entry for firing the skill when mana covers its cost, with the same tutorial report
    /// as UseSkill but without the sound.
    /// </summary>
    public static void ClickedUseSkillButton()
    {
        if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.CurrentSkill.ManaCost)
        {
            if (!NetworkControllerManager.HaveConnected())
            {
                GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.CurrentSkill);
            }
            else if (NetworkControllerManager.HaveConnected())
            {
                GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.CurrentSkill);
            }

            if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
            {
                InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialCurPhase);
            }
        }
    }

    /// <summary>
    /// Draws driving controls on versions above 102 only. Control type 0 draws left and right pads,
    /// highlighted while held, and a brake RepeatButton; other types draw a left brake and, except
    /// type 1, a right brake, each setting IsBrake while held.
    /// </summary>
    private void DrawDPad()
    {
        if (GameManager.CurrentVersion > 102)
        {
            if (InputManager.ControlType == 0)
            {
                GUI.DrawTexture(dPadLeftRect, IsDrawingDpadLeft ? dpadTexLeftHighligh : dpadLeftBGTex);
                GUI.DrawTexture(dPadRightRect, IsDrawingDpadRight ? dpadTexRightHighlight : dpadRightBGTex);

                GUI.DrawTexture(brakeControllerButtonRect, GameModel.PlayerCar.IsBrake ? brakeHighlightControllderButtonTex : brakeControllerButtonTex);
                if (GUI.RepeatButton(brakeControllerButtonRect, string.Empty, skin.GetStyle("NoBGButton")))
                {
                    GameModel.PlayerCar.IsBrake = true;
                }
            }
            else
            {
                // Draw brake out of rects
                GUI.DrawTexture(dPadBrakeBGLeftRect, GameModel.PlayerCar.IsBrake ? dpadBrakeLeftHighlightTex : dpadBrakeLeftTex);
                isHoldingLeftBrake = false;
                if (GUI.RepeatButton(dPadBrakeLeftRect, string.Empty, skin.GetStyle("NoBGButton")))
                {
                    GameModel.PlayerCar.IsBrake = true;
                    isHoldingLeftBrake = true;
                }
                

                if(InputManager.ControlType != 1)
                {
                    GUI.DrawTexture(dPadBrakeBGRightRect, GameModel.PlayerCar.IsBrake ? dpadBrakeRightHighlightTex : dpadBrakeRightTex);
                    isHoldingRightBrake = false;
                    if (GUI.RepeatButton(dPadBrakeRightRect, string.Empty, skin.GetStyle("NoBGButton")))
                    {
                        GameModel.PlayerCar.IsBrake = true;
                        isHoldingRightBrake = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hit test against the brake touch rect, which is laid out in GUI space with y down from the
    /// top; control type 0 has no such area and always returns false.
    /// </summary>
    public static bool IsInLeftBrakeArea(Vector2 position)
    {
        if (InputManager.ControlType == 0) return false;
        if (staticScript.dPadBrakeLeftRect.Contains(position))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test for the right brake rect, also false for control type 0.
    /// </summary>
    public static bool IsInRightBrakeArea(Vector2 position)
    {
        if (InputManager.ControlType == 0) return false;
        if (staticScript.dPadBrakeRightRect.Contains(position))
        {
            return true;
        }
        return false;
    }

    // ------------------------- Deathmatch info -------------------------

    private void DrawDeathmatchInfo()
    {
        // Online shows the player count out of a fixed 5; offline a fixed caption.
        if (GameManager.IsMultiplay)
        {
            GUI.Label(deathmatchOnlineModeRect, string.Format("ONLINE MODE\nPLAYERS: {0}/{1}", GameManager.NumberOfPlayers, 5), deathmatchModeStyle);
        }
        else
        {
            GUI.Label(deathmatchOnlineModeRect, "OFFLINE MODE", deathmatchModeStyle);
        }
    }

    /// <summary>
    /// Draws up to five standings rows: avatar, name (plus score in deathmatch) and a dead or
    /// disconnected border. The player's name is in yellow rich text with a highlight border;
    /// network players show DISCONNECTED once gone. A row whose rank changed under 1 s ago has its
    /// label alpha raised by the time remaining.
    /// </summary>
    private void DrawStanding()
    {
        if (WasEndGame)
        {
            _standingCar = GameModel.ResultCar;
        }
        else
        {
            _standingCar = GameModel.RankCars;
        }

        // Caps rows at five because only five rect pairs exist.
        int displayNumber = Mathf.Min(_standingCar.Count, 5);

        for (int i = 0; i < displayNumber; i++)
        {
            // Colour is saved and restored per row because rankTextStyle is shared by every row
            // and by the deathmatch label.
            Color oldColor = rankTextStyle.normal.textColor;
            if (timeSinceLastRankChanges[i] < 1f)
            {
                rankTextStyle.normal.textColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a + (1f - timeSinceLastRankChanges[i]));
            }
            if (_standingCar[i] == GameModel.PlayerCar)
            {
                // carNumber runs 1 to 5 and selects avatarsTex[carNumber - 1].
                GUI.DrawTexture(imageStandingRects[i], avatarsTex[_standingCar[i].carNumber - 1]);
                if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                {
                    GUI.Label(labelStandingRects[i], ("<color=yellow>" + _standingCar[i].DisplayDriverName + "</color>").ToUpper() + " " + _standingCar[i].DeathmathScore, rankTextStyle);
                }
                else
                {
                    GUI.Label(labelStandingRects[i], ("<color=yellow>" + _standingCar[i].DisplayDriverName + "</color>").ToUpper(), rankTextStyle);
                }

                if (GameModel.PlayerCar.IsDied)
                {
                    GUI.DrawTexture(imageStandingRects[i], avatarBorderDead);
                }
                else
                {
                    GUI.DrawTexture(imageStandingRects[i], avatarBorderHighlight);
                }
            }
            else if (_standingCar[i].isNetworkPlayer)
            {
                GUI.DrawTexture(imageStandingRects[i], avatarsTex[_standingCar[i].carNumber - 1]);
                if (!_standingCar[i].IsDisconnected)
                {
                    if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                    {
                        GUI.Label(labelStandingRects[i], _standingCar[i].carName.ToUpper() + " " + _standingCar[i].DeathmathScore, rankTextStyle);
                    }
                    else
                    {
                        GUI.Label(labelStandingRects[i], _standingCar[i].carName.ToUpper(), rankTextStyle);
                    }
                }
                else
                {
                    GUI.Label(labelStandingRects[i], "DISCONNECTED", rankTextStyle);
                }

                if (_standingCar[i].IsDied || _standingCar[i].IsDisconnected)
                {
                    GUI.DrawTexture(imageStandingRects[i], avatarBorderDead, ScaleMode.ScaleToFit);
                }
            }
            else
            {
                GUI.DrawTexture(imageStandingRects[i], avatarsTex[_standingCar[i].carNumber - 1]);
                if (_standingCar[i].DisplayDriverName != null)
                {
                    if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
                    {
                        GUI.Label(labelStandingRects[i], _standingCar[i].DisplayDriverName.ToUpper() + " " + _standingCar[i].DeathmathScore, rankTextStyle);
                    }
                    else
                    {
                        GUI.Label(labelStandingRects[i], _standingCar[i].DisplayDriverName.ToUpper(), rankTextStyle);
                    }
                }
                else
                {
                    Debug.LogError("car " + i + " is null");
                }

                if (_standingCar[i].IsDied)
                {
                    GUI.DrawTexture(imageStandingRects[i], avatarBorderDead, ScaleMode.ScaleToFit);
                }
            }
            rankTextStyle.normal.textColor = oldColor;
            GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Starts the 8 s pre-race sequence that FixedUpdate and OnGUI follow.
    /// </summary>
    public static void StartCounting()
    {
        Debug.Log("StartCounting");
        staticScript.raceStartDelay = 8f;
        staticScript.wasCompleteCount = false;
        staticScript.isStartedCounting = true;
    }

    /// <summary>
    /// Jumps past the countdown: -999 is below every threshold, so no numbers, sounds or start
    /// image appear and the count reads as complete; isStartedCounting is left as it was.
    /// </summary>
    public static void SkipCounting()
    {
        staticScript.raceStartDelay = -999f;
        staticScript.wasCompleteCount = true;
    }

    private void DrawWrongWay()
    {
        GUI.DrawTexture(wrongWayRect, wrongWayBG);
    }

    /// <summary>
    /// Draws each enabled modifier button; drop, homing and global are checked independently.
    /// </summary>
    private void DrawModifierButtonSkill()
    {
        if (haveDrop)
        {
            DrawModifierButtonSkill(SkillForm.Drop, dropSkillRect, dropSkillInnerRect, dropModifierTex, dropHighLightModifierTex, 0);
        }
        if (haveHoming)
        {
            DrawModifierButtonSkill(SkillForm.Homing, homingSkillRect, homingSkillInnerRect, homingModifierTex, homingHighLightModifierTex, -10);
        }
        if (haveGlobal)
        {
            DrawModifierButtonSkill(SkillForm.Global, globalSkillRect, globalSkillInnerRect, globalModifierTex, globalHighLightModifierTex, 10);
        }
    }

    /// <summary>
    /// Draws one modifier slot if the car owns that skill form: the current form at full opacity,
    /// others at 20%. A click selects that form on the car, plays the click effect and sound, and
    /// in a waiting tutorial reports the matching launch step.
    /// </summary>
    private void DrawModifierButtonSkill(SkillForm _skillForm, Rect _rect, Rect _innerRect, Texture _tex, Texture _texHighlight, float _angle)
    {
        if (GameModel.PlayerCar.SkillFormList.Contains(_skillForm))
        {
            GUI.DrawTexture(_rect, bgIconModifierTex);

            if (GameModel.PlayerCar.GetCurrentSkillForm() == _skillForm)
            {
                GUI.DrawTexture(_innerRect, _tex);
            }
            else
            {
                GUI.color = opacity20Color;
                GUI.DrawTexture(_innerRect, _tex);
                GUI.color = defaultColor;
            }

            if (GUI.Button(_rect, string.Empty, skin.GetStyle("NoBGButton")))
            {
                CameraControl.ShowEffectClickSkillButton(_skillForm);
                SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, GameModel.PlayerCar.carTransform);
                GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(_skillForm);

                if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
                {
                    InGameTutorialManager.InGameTutorialEnum requestProcess = InGameTutorialManager.InGameTutorialEnum.LaunchDrop;
                    if (_skillForm == SkillForm.Homing)
                    {
                        requestProcess = InGameTutorialManager.InGameTutorialEnum.LaunchHoming;
                    }
                    else if (_skillForm == SkillForm.Global)
                    {
                        requestProcess = InGameTutorialManager.InGameTutorialEnum.LaunchGlobal;
                    }

                    InGameTutorialManager.staticScript.WaitProcessAction(requestProcess);
                }
            }
        }
    }

    /// <summary>
    /// Turns a modifier button on or off; other skill forms are ignored.
    /// </summary>
    public void HaveDrawModifierButton(SkillForm _skillForm, bool _haveDraw)
    {
        switch (_skillForm)
        {
            case SkillForm.Drop:
                haveDrop = _haveDraw;
                break;
            case SkillForm.Homing:
                haveHoming = _haveDraw;
                break;
            case SkillForm.Global:
                haveGlobal = _haveDraw;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// While the prompt is up, starts the looping warning once and offers two halves; clicking
    /// either sends the side to the car (true for left) and hides the prompt. When the prompt goes
    /// away by other means the loop is stopped here.
    /// </summary>
    private void DrawDodgeButton()
    {
        if (haveDrawDodgeButton)
        {
            if (!isPlayWarning)
            {
                SoundManager.PlayClipLoop(SoundClipEnum.warning, 0f, "warning");
                isPlayWarning = true;
            }
            GUI.DrawTexture(dodgeAmmoRect, dodgeAmmoTex);
            if (GUI.Button(dodgeAmmoLeft, string.Empty, skin.GetStyle("NoBGButton")))
            {
                GameModel.PlayerCar.ProcessDodgeClickBtn(true);
                HideDodge();
            }
            if (GUI.Button(DodgeAmmoRight, string.Empty, skin.GetStyle("NoBGButton")))
            {
                GameModel.PlayerCar.ProcessDodgeClickBtn(false);
                HideDodge();
            }

        }
        else if (isPlayWarning)
        {
            SoundManager.StopLoopingClip("warning");
            isPlayWarning = false;
        }
    }

    /// <summary>
    /// Ignored while a prompt is already up. Otherwise restores the resting rect, stores the
    /// direction, ammo id and callback, advances a running tutorial and plays the swipe voice clip.
    /// </summary>
    public void LaunchDodge(CallBackComplete _callback, float angleDir, int uniqueAmmoID)
    {
        if (!haveDrawDodgeButton)
        {
            dodgeAmmoRect = oldDodgeAmmoRect;
            haveDrawDodgeButton = true;
            haveActiveDodgeButton = false;
            GameModel.PlayerCar.WasActiveDodge = false;

            _angleDir = angleDir;
            lastestUniqueAmmoID = uniqueAmmoID;
            CallBack = _callback;

            if (InGameTutorialManager.IsTutorial())
            {
                InGameTutorialManager.staticScript.ChangeNextTutorialPhase();
            }

            if (voiceActorIndex == 0) SoundManager.PlayClipEnum(SoundClipEnum.swipetododge_T, 0f, GameModel.PlayerCar.carTransform); else SoundManager.PlayClipEnum(SoundClipEnum.swipetododge_P, 0f, GameModel.PlayerCar.carTransform);
        }
    }

    /// <summary>
    /// Keeps the prompt while a slide is running, since _SliderDodgeButton clears it when done;
    /// angle and callback are cleared either way.
    /// </summary>
    public void HideDodge()
    {
        if (!haveActiveDodgeButton)
        {
            SoundManager.StopLoopingClip("warning");
            isPlayWarning = false;
            haveDrawDodgeButton = false;
        }
        _angleDir = 0;
        CallBack = null;
    }

    /// <summary>
    /// Slides the prompt off screen in 20 steps 0.1 s apart (2 s): right by (Screen.width + width -
    /// x) / 20 per step, ending at x = Screen.width + width, or left by (width + x) / 20, ending at
    /// x = -width. It marks the prompt active so HideDodge leaves it, and clears it at the end.
    /// </summary>
    IEnumerator _SliderDodgeButton(bool isLeft)
    {
        haveActiveDodgeButton = true;
        float offset;
        if (!isLeft)
        {
            offset = (Screen.width + dodgeAmmoRect.width - dodgeAmmoRect.x) / 20;
        }
        else
        {
            offset = (dodgeAmmoRect.width + dodgeAmmoRect.x) / 20;
        }
        for (int i = 0; i < 20; i++)
        {
            if (!isLeft)
            {
                dodgeAmmoRect = new Rect(dodgeAmmoRect.x + offset, dodgeAmmoRect.y, dodgeAmmoRect.width, dodgeAmmoRect.height);
            }
            else
            {
                dodgeAmmoRect = new Rect(dodgeAmmoRect.x - offset, dodgeAmmoRect.y, dodgeAmmoRect.width, dodgeAmmoRect.height);
            }
            yield return new WaitForSeconds(0.1f);
        }
        HaveDrawDodgeButton = false;
    }

    /// <summary>
    /// Static entry so callers without a reference can start the slide on this instance.
    /// </summary>
    public static void SliderDodgeButton(bool isLeft)
    {
        staticScript.StartCoroutine(staticScript._SliderDodgeButton(isLeft));
    }

    /// <summary>
    /// Offline and on the master client the car launches nitro locally; a non-master client sends
    /// the click through NetworkControllerManager. Not clickable while the tutorial ignores
    /// LaunchNitro; a waiting tutorial is told NitroFire.
    /// </summary>
    public void DrawNitroButton()
    {
        GUI.DrawTexture(nitroSkillRect, bgIconModifierTex);

        GUI.DrawTexture(nitroSkillInnerRect, nitroModifierTex);
        if (!InGameTutorialManager.HasIgnoreHandle(InGameTutorialManager.InGameTutorialEnum.LaunchNitro))
        {
            if (GUI.Button(nitroSkillRect, string.Empty, skin.GetStyle("NoBGButton")))
            {
                SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, GameModel.PlayerCar.carTransform);
                if (!NetworkControllerManager.HaveConnected())
                {
                    GameModel.PlayerCar.LaunchNitro();
                }
                else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom)
                {
                    NetworkControllerManager.ClickNitroButton();
                }
                else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
                {
                    GameModel.PlayerCar.LaunchNitro();
                }
                if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
                {
                    InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.NitroFire);
                }
            }
        }
    }

    /// <summary>
    /// Dimmed icon with the whole seconds left to refill, truncated, so 4.8 shows 4.
    /// </summary>
    public void DrawNitroCountdown()
    {
        GUI.DrawTexture(nitroSkillRect, bgIconModifierTex);

        GUI.color = opacity20Color;
        GUI.DrawTexture(nitroSkillInnerRect, nitroModifierTex);
        GUI.color = defaultColor;

        ShadowAndOutline.DrawOutline(nitroSkillRect, ((int)GameModel.PlayerCar.NitroFullCountdown).ToString(), countdownTimeLabelStyle, Color.black);
    }

    /// <summary>
    /// Arrows lerp from near to far by incoming time over TargetHitCountdown: at the full countdown
    /// they sit 20% of the height outward, halfway they sit halfway, and they meet at the frame
    /// centre as the hit nears; Lerp clamps ratios above 1. The frame swaps white and red every 0.3
    /// s.
    /// </summary>
    private void DrawTargetingAmmunition()
    {
        float incomingCountdown = TargetingAmmunition.GetIncomingCountdown(GameModel.PlayerCar);
        Rect tmpLeftTargetArrrowRect = new Rect(Mathf.Lerp(leftTargetArrowNearRect.x, leftTargetArrowFarRect.x, incomingCountdown / TargetHitCountdown),
            leftTargetArrowNearRect.y, leftTargetArrowNearRect.width, leftTargetArrowNearRect.height);
        Rect tmpRightTargetArrrowRect = new Rect(Mathf.Lerp(rightTargetArrowNearRect.x, rightTargetArrowFarRect.x, incomingCountdown / TargetHitCountdown),
            rightTargetArrowNearRect.y, rightTargetArrowNearRect.width, rightTargetArrowNearRect.height);
        if (isWhiteTex)
        {
            GUI.DrawTexture(beingTargetedFrameRect, beingTargetedWhiteFrameTex);
        }
        else
        {
            GUI.DrawTexture(beingTargetedFrameRect, beingTargetedRedFrameTex);
        }


        GUI.DrawTexture(tmpLeftTargetArrrowRect, beingTargetedLeftArrowTex);
        GUI.DrawTexture(tmpRightTargetArrrowRect, beingTargetedRightArrowTex);
    }

    /// <summary>
    /// Full-colour icon when the car can reflect everything; otherwise a grey icon with
    /// ReflectCountdown printed over it.
    /// </summary>
    private void DrawReflectIcon()
    {
        if (GameModel.PlayerCar.CanReflectAll)
        {
            GUI.DrawTexture(reflectShieldRect, reflectShieldTex);
        }
        else
        {
            GUI.DrawTexture(reflectShieldRect, reflectShieldGrayTex);

            GUI.Label(reflectShieldRect, GameModel.PlayerCar.ReflectCountdown.ToString(), GameManager.Skin.GetStyle("MiddleLabelSmallBlue"));
        }
    }

    private void DrawGlobalShieldIcon()
    {

    }


    /// <summary>
    /// Draws whatever LaunchDrawNoteNotify chose last.
    /// </summary>
    private void DrawFinalLapNotify()
    {
        GUI.DrawTexture(curDrawRect, curDrawTex);
    }

    /// <summary>
    /// Per-star highlight flags for the four stars; setting replaces the array, as
    /// ResetDataOfPrevMatch does.
    /// </summary>
    public static bool[] HasStarHighlight
    {
        get
        {
            return staticScript.hasStarHighlight;
        }
        set
        {
            staticScript.hasStarHighlight = value;
        }
    }

    private bool[] hasStarHighlight = new bool[4];
    /// <summary>
    /// Seconds since each star was highlighted; Update stops resizing a star after 1 s.
    /// </summary>
    private float[] timeSinceShowedStar = new float[4];

    /// <summary>
    /// Draws the medal, the rank number for the top three and four stars, each rotated about its
    /// own centre by 14, 5, -5 and -14 degrees and rotated back, highlighted or empty.
    /// </summary>
    private void DrawShowStar()
    {
        GUI.DrawTexture(bgStarRect, bgStarTex);
        if (rankOfPlayer >= 0 && rankOfPlayer <= 2)
        {
            GUI.DrawTexture(numberRankRect, numbeRankTex[rankOfPlayer]);
        }

        GUIUtility.RotateAroundPivot(14, starStartRect[0].center);
        GUI.DrawTexture(starStartRect[0], hasStarHighlight[0] ? starHighlightTex : starEmptyTex);
        GUIUtility.RotateAroundPivot(-14, starStartRect[0].center);

        GUIUtility.RotateAroundPivot(5, starStartRect[1].center);
        GUI.DrawTexture(starStartRect[1], hasStarHighlight[1] ? starHighlightTex : starEmptyTex);
        GUIUtility.RotateAroundPivot(-5, starStartRect[1].center);

        GUIUtility.RotateAroundPivot(-5, starStartRect[2].center);
        GUI.DrawTexture(starStartRect[2], hasStarHighlight[2] ? starHighlightTex : starEmptyTex);
        GUIUtility.RotateAroundPivot(5, starStartRect[2].center);

        GUIUtility.RotateAroundPivot(-14, starStartRect[3].center);
        GUI.DrawTexture(starStartRect[3], hasStarHighlight[3] ? starHighlightTex : starEmptyTex);
        GUIUtility.RotateAroundPivot(14, starStartRect[3].center);
    }

    /// <summary>
    /// Starts a 3 s flash: the final-lap banner (with its sound on versions above 102) or, when
    /// isFinal, the rank number at index, which must then be 0 to 2.
    /// </summary>
    public void LaunchDrawNoteNotify(int index, bool isFinal)
    {
        isRankNotify = isFinal;
        if (!isFinal)
        {
            curDrawRect = finalLapRect;
            curDrawTex = finalLapTex;
            if (GameManager.CurrentVersion > 102)
            {
                SoundManager.PlayClipEnum(SoundClipEnum.final_lap);
            }
        }
        else
        {
            curDrawRect = numberRankRect;
            curDrawTex = numbeRankTex[index];
        }
        finalLapFlashTime = 3f;
    }

    /// <summary>
    /// True while _LaunchShowRank runs; OnGUI hides the pause button meanwhile.
    /// </summary>
    public static bool IsLaunchingShowRank
    {
        get
        {
            return staticScript.isLaunchingShowRank;
        }
        set
        {
            staticScript.isLaunchingShowRank = value;
        }
    }
    private bool isLaunchingShowRank;

    public static bool IsLaunchingShowStar
    {
        get
        {
            return staticScript.isLaunchingShowStar;
        }
        set
        {
            staticScript.isLaunchingShowStar = value;
        }
    }
    private bool isLaunchingShowStar;

    public static bool WasLaunchShowRank
    {
        get
        {
            return staticScript.wasLaunchShowRank;
        }
        set
        {
            staticScript.wasLaunchShowRank = value;
        }
    }
    private bool wasLaunchShowRank;

    /// <summary>
    /// Runs the 3 s rank flash, matching finalLapFlashTime, then allows the star step and brings
    /// back the pause button.
    /// </summary>
    IEnumerator _LaunchShowRank()
    {
        IsLaunchingShowRank = true;
        wasLaunchShowRank = true;
        LaunchDrawNoteNotify(rankOfPlayer, true);
        yield return new WaitForSeconds(3);
        WasShowRank = true;
        IsLaunchingShowRank = false;
    }

    public static bool WasLaunchShowStar
    {
        get
        {
            return staticScript.wasLaunchShowStar;
        }
        set
        {
            staticScript.wasLaunchShowStar = value;
        }
    }
    private bool wasLaunchShowStar;
    /// <summary>
    /// Reveals GameManager.CurrentMapStar stars one per second, each with a sound and a rotated
    /// animation at the angles DrawShowStar uses, then its highlight and grow; after the last star,
    /// or at once with none, waits 2 s and sets WasShowStar. E.g. 3 stars: highlights at 1, 2 and 3
    /// s, WasShowStar at 5 s.
    /// </summary>
    IEnumerator _LaunchShowStar()
    {
        IsLaunchingShowStar = true;
        int _starShowNumber = GameManager.CurrentMapStar;
        wasLaunchShowStar = true;
        LaunchShowStar(_starShowNumber);
        for (int i = 0; i < _starShowNumber; i++)
        {
            float rotateStar = 0;
            if (i == 0)
            {
                rotateStar = 14;
            }
            else if (i == 1)
            {
                rotateStar = 5;
            }
            else if (i == 2)
            {
                rotateStar = -5;
            }
            else
            {
                rotateStar = -14;
            }
            SoundManager.PlayClipEnum(SoundClipEnum.star);
            AnimatedImagesManager.PlayAnimatedImageRotate(starStartRect[i], GIFTNAMEENUM.Star, 0.1335f, rotateStar);
            yield return new WaitForSeconds(1);
            timeSinceShowedStar[i] = 0;
            hasStarHighlight[i] = true;
            if (i == _starShowNumber - 1)
            {
                AnimatedImagesManager.StopPlaying();
                yield return new WaitForSeconds(2);
                WasShowStar = true;
            }
        }
        if (_starShowNumber == 0)
        {
            yield return new WaitForSeconds(2);
            WasShowStar = true;
        }
        IsLaunchingShowStar = false;
    }

    /// <summary>
    /// E.g. 3 stars keep the star panel drawn for 11 s.
    /// </summary>
    public void LaunchShowStar(int _starNumber)
    {
        showStarTime = _starNumber * 2 + 5;
    }

    /// <summary>
    /// Re-centres the left or right pad background on a tap position in GUI coordinates, keeping
    /// its size.
    /// </summary>
    public static void UpdateLRRect(Vector2 _tapPos, bool isLeft)
    {
        if (isLeft)
        {
            DPadLeftBGRect = new Rect(_tapPos.x - DPadLeftBGRect.width / 2, _tapPos.y - DPadLeftBGRect.height / 2, DPadLeftBGRect.width, DPadLeftBGRect.height);
        }
        else
        {
            DPadRightBGRect = new Rect(_tapPos.x - DPadRightBGRect.width / 2, _tapPos.y - DPadRightBGRect.height / 2, DPadRightBGRect.width, DPadRightBGRect.height);
        }
    }

    /// <summary>
    /// Lerps all four values of one star rect; Mathf.Lerp clamps time to 0..1.
    /// </summary>
    private void ResizeStar(int _indexStar, Rect fromRect, Rect toRect, float time)
    {
        starStartRect[_indexStar].x = Mathf.Lerp(fromRect.x, toRect.x, time);
        starStartRect[_indexStar].y = Mathf.Lerp(fromRect.y, toRect.y, time);
        starStartRect[_indexStar].width = Mathf.Lerp(fromRect.width, toRect.width, time);
        starStartRect[_indexStar].height = Mathf.Lerp(fromRect.height, toRect.height, time);

    }

    /// <summary>
    /// Same lerp applied to the rank number rect.
    /// </summary>
    private void ResizeRank(Rect fromRect, Rect toRect, float time)
    {
        numberRankRect.x = Mathf.Lerp(fromRect.x, toRect.x, time);
        numberRankRect.y = Mathf.Lerp(fromRect.y, toRect.y, time);
        numberRankRect.width = Mathf.Lerp(fromRect.width, toRect.width, time);
        numberRankRect.height = Mathf.Lerp(fromRect.height, toRect.height, time);

    }

    /// <summary>
    /// Same lerp applied to the glow rect.
    /// </summary>
    private void ResizeHighlight(Rect fromRect, Rect toRect, float time)
    {
        highlightCuDrawrect.x = Mathf.Lerp(fromRect.x, toRect.x, time);
        highlightCuDrawrect.y = Mathf.Lerp(fromRect.y, toRect.y, time);
        highlightCuDrawrect.width = Mathf.Lerp(fromRect.width, toRect.width, time);
        highlightCuDrawrect.height = Mathf.Lerp(fromRect.height, toRect.height, time);
    }

    /// <summary>
    /// Clears per-match end-sequence state: gold transfer, first-time guards, rank resize, star
    /// flags and timers and the launch flags, so the next match runs its end sequence and score
    /// requests from the start.
    /// </summary>
    public static void ResetDataOfPrevMatch()
    {
        if (staticScript.goldRewardObj != null)
        {
            EffectManager.Hide(staticScript.goldRewardObj, 0);
        }
        staticScript.goldReward = 0;
        staticScript.goldDisplay = 0;
        staticScript.wasMoveGold = false;
        staticScript.launchMoveGoldCountdown = 0f;
        staticScript.moveGoldCountdownTime = 0f;
        staticScript.moveGoldLastChangeTime = 0f;
        staticScript.goldWin = 0;
        staticScript.wasLaunchMoveGold = false;
        staticScript.rankGrandprix = -1;
        staticScript.firstShowResult = true;
        staticScript.timeResizeRank = 0;
        staticScript.showStarTime = 0;
        staticScript.timeSinceShowedStar = new float[4];
        staticScript.firstShowScore = true;
        staticScript.firstQueryHighscore = true;
        staticScript.firstUpdateHighscoreMyself = true;
        staticScript.firstGetObjectHighscorePerMap = true;
        HasStarHighlight = new bool[4];
        WasShowRank = false;
        WasShowStar = false;
        WasLaunchShowRank = false;
        WasLaunchShowStar = false;
    }
    /// <summary>
    /// Callback for each landed gold icon: shows a small effect at the player's standings spot,
    /// adds 10 to goldReward capped at goldWin, and updates the floating total. The first call
    /// creates the text showing GameManager.Gold; later calls show Gold + goldReward with a
    /// punch-scale, e.g. 10, 20, 30 for goldWin 30.
    /// </summary>
    public void CompleteMoveGold()
    {
        GameObject goldIconObj = EffectManager.ShowEffect(GraphicalEffect.ClickSkillButton, Vector3.zero, 0.5f);
        goldIconObj.transform.parent = CameraControl.ParentCamera;
        goldIconObj.transform.localPosition = CameraControl.GetPositionEffectStanding(rankPlayer + 1);
        goldReward += 10;
        if (goldReward > goldWin)
        {
            goldReward = goldWin;
        }

        if (goldRewardObj == null)
        {
            goldRewardObj = EffectManager.ShowEffect(GraphicalEffect.PunchText, Vector3.zero, 9999);

            goldRewardObj.transform.parent = CameraControl.ParentCamera;
            goldRewardObj.transform.localPosition = CameraControl.GetPositionEffectStanding(rankPlayer + 1);
            goldRewardObj.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
            goldRewardObj.transform.localEulerAngles = new Vector3(0, 0, 0);
            goldRewardObj.GetComponent<TextMesh>().text = "" + GameManager.Gold;
            Utility.PunchText(goldRewardObj, 0.5f, new Vector3(0.1f, 0.1f, 0.1f), 0.5f);
        }
        else
        {
            goldRewardObj.GetComponent<TextMesh>().text = "" + (GameManager.Gold + goldReward);
            Hashtable parameters = new Hashtable();
            parameters.Add("x", 0.3f);
            parameters.Add("y", 0.3f);
            parameters.Add("z", 0.3f);
            parameters.Add("time", 0.2f);

            iTween.PunchScale(goldRewardObj, parameters);
        }
    }

    /// <summary>
    /// GUI.depth saved by DrawBlindPlayer and restored after the white cover.
    /// </summary>
    private int defaultDepth;

    /// <summary>
    /// Set through DrawReconnectNotify; OnGUI draws the reconnect cover last while it holds.
    /// </summary>
    private bool isShowReconnectNotify = false;

    public static void DrawReconnectNotify(bool isShow)
    {
        staticScript.isShowReconnectNotify = isShow;
    }

    /// <summary>
    /// White full-screen cover at the given alpha; GUI.depth and GUI.color are restored afterwards.
    /// </summary>
    private void DrawBlindPlayer(float alphaIndex)
    {
        defaultDepth = GUI.depth;

        GUI.color = new Color(1, 1, 1, alphaIndex);

        GUI.depth = 10;
        GUI.DrawTexture(fullScreenRect, whileSolidTex);
        GUI.depth = defaultDepth;

        GUI.color = defaultColor;
    }

    /// <summary>
    /// Restarts row 0's label flash only when index 0 is in the changed list.
    /// </summary>
    private void OnRankChange(List<int> changedRank)
    {
        if (changedRank.Contains(0))
        {
            timeSinceLastRankChanges[0] = 0;
        }
    }

    /// <summary>
    /// Phone back: in the option menu it returns to the pause menu; in the pause menu it resumes,
    /// restarting the engine online and restoring timeScale. In a running race it pauses, freezing
    /// time offline only; anywhere else it loads scene index 1.
    /// </summary>
    void ClickedBackButton()
    {
        if (isGamePaused)
        {
            if (pauseMenuIndex != 0)
            {
                pauseMenuIndex--;
            }
            else
            {
                if (NetworkControllerManager.HaveConnected())
                {
                    GameModel.PlayerCar.StartEngine();
                }
                Utility.ChangeTimeScale(1);
                isGamePaused = false;
            }
        }
        else
        {
            if (GameManager.CurrentSceneIndex != 10 && GameModel.IsGameStarted && !GameManager.IsInRaceTest && !WasEndGame)
            {
                if (!GameManager.IsMultiplay)
                {
                    Utility.ChangeTimeScale(0);
                }
                isGamePaused = true;
            }
            else
            {
                GameManager.LoadScene(1);
            }
        }
    }

    /// <summary>
    /// Signature for the callback stored by LaunchDodge.
    /// </summary>
    public delegate void CallBackComplete();
}
