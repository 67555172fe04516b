/*
 * Runs a scripted in-race tutorial as a phase machine drawn with Unity's immediate-mode GUI. Awake
 * stores the instance in staticScript, and the static properties read and write its fields. Each
 * phase change calls Utility.ChangeTimeScale(0), places a message box near the control being
 * taught, and then either takes a tap anywhere or, when WaitProcess is set, waits for one specific
 * input. ProcessAction or WaitProcessAction then resumes play, hides the message and arms
 * showMessageCountdown, and Update picks the next phase when that runs out. After EndPhase the
 * steering steps can be replayed in tilt or DPad mode, and an END TUTORIAL button leaves the
 * scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds all tutorial state as instance fields. The static members reach it only through
/// staticScript, so whichever instance ran Awake last is the one every static call affects.
/// </summary>
public class InGameTutorialManager : MonoBehaviour {
    /// <summary>
    /// Sets the overlay tint colours, which differ only in alpha (1, 0.8, 0.6, 0.4 and 0.2). It
    /// also sets the tilt thresholds used by GetAccelation: each x sample must pass 0.05, and the
    /// running total must reach 5 before a tilt counts as done.
    /// </summary>
    public InGameTutorialManager() {
        this.defaultColor = new Color(1f, 1f, 1f, 1f);
        this.opacity80Color = new Color(1f, 1f, 1f, 0.8f);
        this.opacity60Color = new Color(1f, 1f, 1f, 0.6f);
        this.opacity40Color = new Color(1f, 1f, 1f, 0.4f);
        this.opacity20Color = new Color(1f, 1f, 1f, 0.2f);
        this.accelerometerSensitivity = 0.05f;
        this.accelerometerSensitivityMax = 5f;
        return;
    }
    
    /// <summary>
    /// Every static property below forwards to staticScript without a null check, so reading or
    /// writing one while staticScript is null throws a NullReferenceException. IsTutorial is the
    /// only static accessor that checks for null first.
    /// </summary>
    public static InGameTutorialManager.InGameTutorialEnum InGameTutorialCurPhase {
        get {
            return InGameTutorialManager.staticScript.inGameTutorialCurPhase;
        }
        set {
            InGameTutorialManager.staticScript.inGameTutorialCurPhase = value;
            return;
        }
    }
    
    /// <summary>
    /// Gates both Update and OnGUI: while it is false neither method does anything, so countdowns,
    /// messages, arrow blinking and all the tutorial buttons stop.
    /// </summary>
    public static bool IsInGameTutorial {
        get {
            return InGameTutorialManager.staticScript._isInGameTutorial;
        }
        set {
            InGameTutorialManager.staticScript._isInGameTutorial = value;
            return;
        }
    }
    
    /// <summary>
    /// True from the moment a phase shows its message until ProcessAction or WaitProcessAction
    /// handles it. HasIgnoreHandle reads it together with WaitProcess.
    /// </summary>
    public static bool IsProcessingAction {
        get {
            return InGameTutorialManager.staticScript.isProcessingAction;
        }
        set {
            InGameTutorialManager.staticScript.isProcessingAction = value;
            return;
        }
    }
    
    /// <summary>
    /// When true, OnGUI dims the screen and draws the message box inside parentGroupRect. A true
    /// value also hides the END TUTORIAL button.
    /// </summary>
    public static bool HasMessage {
        get {
            return InGameTutorialManager.staticScript.hasMessage;
        }
        set {
            InGameTutorialManager.staticScript.hasMessage = value;
            return;
        }
    }
    
    /// <summary>
    /// True when the current phase needs a specific input instead of a tap. OnGUI then skips the
    /// full-screen tap button and listens for arrow keys and tilt instead.
    /// </summary>
    public static bool WaitProcess {
        get {
            return InGameTutorialManager.staticScript.waitProcess;
        }
        set {
            InGameTutorialManager.staticScript.waitProcess = value;
            return;
        }
    }
    
    /// <summary>
    /// Set by WaitProcessAction when the DodgeAmmo phase is completed and cleared by
    /// ResetDataTurorial.
    /// </summary>
    public static bool WasSwipeDodgeAmmo {
        get {
            return InGameTutorialManager.staticScript.wasSwipeDodgeAmmo;
        }
        set {
            InGameTutorialManager.staticScript.wasSwipeDodgeAmmo = value;
            return;
        }
    }
    
    /// <summary>
    /// Lets DrawMessageTutorial add the reset button picture during IntroReset or the brake button
    /// picture during IntroBrake, and nothing in any other phase.
    /// </summary>
    public static bool DrawTexture {
        get {
            return InGameTutorialManager.staticScript.drawTexture;
        }
        set {
            InGameTutorialManager.staticScript.drawTexture = value;
            return;
        }
    }
    
    /// <summary>
    /// Set when EndPhase is confirmed. While it is true and the game is not paused, OnGUI shows the
    /// Tilt Control and DPad Control buttons.
    /// </summary>
    public static bool CompleteTutorial {
        get {
            return InGameTutorialManager.staticScript.completeTutorial;
        }
        set {
            InGameTutorialManager.staticScript.completeTutorial = value;
            return;
        }
    }
    
    /// <summary>
    /// IsTiltTutorial and IsDPadButtonTutorial choose which transition table Update uses when
    /// showMessageCountdown expires. With both false, Update uses ChangeNextTutorialPhase instead.
    /// </summary>
    public static bool IsTiltTutorial {
        get {
            return InGameTutorialManager.staticScript.isTiltTutorial;
        }
        set {
            InGameTutorialManager.staticScript.isTiltTutorial = value;
            return;
        }
    }
    
    /// <summary>
    /// When set, OnGUI routes the arrow keys to WaitProcessAction with TurnRight or TurnLeft, so
    /// only the key that matches the current phase advances it.
    /// </summary>
    public static bool IsDPadButtonTutorial {
        get {
            return InGameTutorialManager.staticScript.isDPadButtonTutorial;
        }
        set {
            InGameTutorialManager.staticScript.isDPadButtonTutorial = value;
            return;
        }
    }
    
    /// <summary>
    /// Turns on the pulsing glow that OnGUI draws over the control being taught.
    /// SetTutorialGlowRect must run first so the glow has a position and size.
    /// </summary>
    public static bool DrawTutorialGlow {
        get {
            return InGameTutorialManager.staticScript.drawTutorialGlow;
        }
        set {
            InGameTutorialManager.staticScript.drawTutorialGlow = value;
            return;
        }
    }
    
    /// <summary>
    /// Registers this instance before any Start method runs, so other scripts' Start methods can
    /// already use the static accessors.
    /// </summary>
    private void Awake() {
        InGameTutorialManager.staticScript = this;
        return;
    }
    
    /// <summary>
    /// Runs as a coroutine. It builds the styles first, then waits while the textures load one per
    /// frame, then polls until GamePresentation has built its own rects, because InitRects anchors
    /// the message boxes to GamePresentation's button rects.
    /// </summary>
    private IEnumerator Start() {
        this.skin = GameManager.Skin;
        this.InitStyles();
		yield return base.StartCoroutine(this.InitTexs());

        while (!GamePresentation.WasInitRects) {
            // WaitForSeconds counts scaled time, so this poll does not advance while the time
            // scale is zero.
            yield return new WaitForSeconds(0.1f);
        }
        this.InitRects();
        // The first message box sits at the centred start position until a phase change moves it.
        this.parentGroupRect = this.parentGroupStartRect;
        yield break;
    }
    
    /// <summary>
    /// Computes every message-box placement once, from the screen size and GamePresentation's
    /// control rects. Each box is half the screen high and 1.5 times as wide. On a 1280×720 screen
    /// that is 540×360, and the start rect is centred at x = 640 − 270 = 370, y = 72.
    /// StartDPadTutorial calls this again after the controls are laid out anew.
    /// </summary>
    private void InitRects() {
        this.fullscreenBtnRect = new Rect(0, 0, Screen.width, Screen.height);
        this.parentGroupHeight = Screen.height * 0.5f;
        this.parentGroupWidth = (this.parentGroupHeight * 3f) / 2f;
        this.parentGroupStartRect = new Rect(
			Screen.width / 2f - this.parentGroupWidth / 2f, 
			Screen.height * 0.1f, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        // The steering boxes sit just above the DPad buttons, shifted right by a quarter and a
        // fifth of the box width. The left box reuses the right box's y, so both boxes are at the
        // same height.
        this.parentGroupRightSteerRect = new Rect(
			GamePresentation.DPadRightRect.x + this.parentGroupWidth * 0.25f, 
			GamePresentation.DPadRightRect.y - this.parentGroupHeight * 0.95f, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        this.parentGroupLeftSteerRect = new Rect(
			GamePresentation.DPadLeftRect.x + this.parentGroupWidth * 0.2f, 
			this.parentGroupRightSteerRect.y, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        // The fire box sits up and to the left of the main skill button by 87% of the box size.
        // parentGroupFire1Rect keeps that x but scales y by 0.9, which raises it by a tenth of its
        // distance from the screen top.
        this.parentGroupFireRect = new Rect(
			GamePresentation.UseMainSkillRect.x - this.parentGroupWidth * 0.87f, 
			GamePresentation.UseMainSkillRect.y - this.parentGroupHeight * 0.87f, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        this.parentGroupFire1Rect = new Rect(
			this.parentGroupFireRect.x, 
			this.parentGroupFireRect.y * 0.9f, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        // The drop box sits directly above the drop button and shares its left edge. The homing
        // and global boxes sit entirely above and to the left of their buttons.
        this.parentGroupDropRect = new Rect(
			GamePresentation.DropSkillRect.x, 
			GamePresentation.DropSkillRect.y - this.parentGroupHeight, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        this.parentGroupHomingRect = new Rect(
			GamePresentation.HomingSkillRect.x - this.parentGroupWidth, 
			GamePresentation.HomingSkillRect.y - this.parentGroupHeight, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        this.parentGroupGlobalRect = new Rect(
			GamePresentation.GlobalSkillRect.x - this.parentGroupWidth, 
			GamePresentation.GlobalSkillRect.y - this.parentGroupHeight, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        // The nitro box is smaller, at 40% of screen height. GlobalFire switches
        // UpdateDetailsBoxRect to these sizes when the nitro phases begin.
        this.parentGroupNitroHeight = Screen.height * 0.4f;
        this.parentGroupNitroWidth = (this.parentGroupNitroHeight * 3f) / 2f;
        this.parentGroupNitroRect = new Rect(
			GamePresentation.NitroSkillRect.x - this.parentGroupNitroWidth, 
			GamePresentation.NitroSkillRect.y - this.parentGroupNitroHeight, 
			this.parentGroupNitroWidth, 
			this.parentGroupNitroHeight);
        this.parentGroupDodgeHeight = Screen.height * 0.5f;
        this.parentGroupDodgeWidth = (this.parentGroupDodgeHeight * 3f) / 2f;
        // The dodge box is centred horizontally on GamePresentation.DodgeAmmoRight.x and starts
        // just below the bottom edge of DodgeAmmoRect.
        this.parentGroupDodgeRect = new Rect(
			GamePresentation.DodgeAmmoRight.x - this.parentGroupDodgeWidth / 2f, 
			GamePresentation.DodgeAmmoRect.y + GamePresentation.DodgeAmmoRect.height, 
			this.parentGroupDodgeWidth, 
			this.parentGroupDodgeHeight);
        this.parentGroupIntroResetRect = new Rect(
			GamePresentation.ResetButtonRect.x - this.parentGroupWidth, 
			GamePresentation.ResetButtonRect.y, 
			this.parentGroupWidth, 
			this.parentGroupHeight);
        // Lays out the box contents for the default size. Later phases call it again with other
        // sizes, and it must run before the first message is drawn.
        this.UpdateDetailsBoxRect(this.parentGroupWidth, this.parentGroupHeight);
        float endButtonHeight = Screen.height * 0.1f;
        // The end button keeps a 285:84 width-to-height ratio. On a 720-pixel-high screen it is 72
        // tall and about 244 wide, centred horizontally with its top at 15% of the screen height.
        float endButtonWidth = (endButtonHeight * 285f) / 84f;
        this.endTutorialRect = new Rect(Screen.width / 2f - endButtonWidth / 2f, Screen.height * 0.15f, endButtonWidth, endButtonHeight);
        // The Tilt and DPad buttons sit one button height below END TUTORIAL, side by side: the
        // Tilt button ends exactly where the DPad button starts, at the screen's centre line.
        this.tiltTutorialRect = new Rect(Screen.width / 2f - endButtonWidth, this.endTutorialRect.y + endButtonHeight, endButtonWidth, endButtonHeight);
        this.noButtonTutorialRect = new Rect(Screen.width / 2f, this.endTutorialRect.y + endButtonHeight, endButtonWidth, endButtonHeight);
        return;
    }
    
    /// <summary>
    /// Lays out the message-box contents in coordinates local to the GUI group, because
    /// DrawMessageTutorial draws them between BeginGroup and EndGroup. Only fullSceneRect is
    /// full-screen, since OnGUI draws it outside the group. For a 540×360 group the background is
    /// 432 wide and 540 × 234 / 503 ≈ 251.2 tall, starting at x = 54.
    /// </summary>
    private void UpdateDetailsBoxRect(float _parentGroupWidth, float _parentGroupHeight) {
        this.fullSceneRect = new Rect(0, 0, Screen.width, Screen.height);
        float bgWidth = _parentGroupWidth * 0.8f;
        float bgHeight = (_parentGroupWidth * 234f) / 503f;
        this.bgTextRect = new Rect(_parentGroupWidth / 2f - bgWidth / 2f, 0f, bgWidth, bgHeight);
        // The text area is 80% of the background's width with a 333:512 height ratio, inset 10%
        // from the background's left edge and by 5% of its height from the top. For the 432-wide
        // background that gives about 345.6 × 224.8 at x = 97.2.
        float textWidth = this.bgTextRect.width * 0.8f;
        float textHeight = (textWidth * 333f) / 512f;
        float textTop = this.bgTextRect.height * 0.05f;
        this.boxTextRect = new Rect(this.bgTextRect.x + this.bgTextRect.width * 0.1f, textTop, textWidth, textHeight);
        // The buttons are as high as half the height left below the background. They straddle the
        // background's bottom edge by that amount.
        float buttonHeight = (_parentGroupHeight - bgHeight) / 2f;
        this.confirmBtnRect = new Rect(_parentGroupWidth / 2f - buttonHeight * 2f, bgHeight - buttonHeight, (buttonHeight * 196f) / 56f, buttonHeight);
        this.skipBtnRect = new Rect(_parentGroupWidth / 2f, bgHeight - buttonHeight, buttonHeight * 2f, buttonHeight);
        // The two arrows fill all the space below the background, one in each bottom corner. With
        // a 360-high group and a 251.2-high background, each arrow is 108.8 tall and about 100
        // wide.
        float arrowHeight = _parentGroupHeight - bgHeight;
        float arrowWidth = (arrowHeight * 148f) / 161f;
        this.arrow1Rect = new Rect(0f, bgHeight, arrowWidth, arrowHeight);
        this.arrow2Rect = new Rect(_parentGroupWidth - arrowWidth, bgHeight, arrowWidth, arrowHeight);
        // The reset and brake pictures share one anchor, 2.5 icon heights above the confirm
        // button's top. With a 360-high group the reset icon is 72 square and its top is at 196.8
        // − 180 = 16.8. The brake picture uses the reset icon's x offset but its own 130:160 size
        // at 30% of the group height.
        float resetIconSize = _parentGroupHeight * 0.2f;
        this.resetBtnTexRect = new Rect(_parentGroupWidth / 2f - resetIconSize / 2f, this.confirmBtnRect.y - resetIconSize * 2.5f, resetIconSize, resetIconSize);
        float brakeIconHeight = _parentGroupHeight * 0.3f;
        float brakeIconWidth = (brakeIconHeight * 130f) / 160f;
        this.brakeBtnRect = new Rect(_parentGroupWidth / 2f - resetIconSize / 2f, this.confirmBtnRect.y - resetIconSize * 2.5f, brakeIconWidth, brakeIconHeight);
        return;
    }
    
    private void InitStyles() {
        // Copies the skin's style, so setting fontSize below does not change the shared skin entry
        // that other GUI code draws with.
        this.boxTextStyle = new GUIStyle(this.skin.GetStyle("NoBGTutorial"));
        // Screens wider than 720 pixels get the larger font.
        if (Screen.width > 720) {
            this.boxTextStyle.fontSize = 18;
        } else {
            this.boxTextStyle.fontSize = 12;
        }
        return;
    }
    
    /// <summary>
    /// Loads one texture per frame, yielding to the end of each frame in between, and Start waits
    /// for the whole sequence. Resources.Load returns null for a missing path, and the as-cast
    /// gives null for an asset that is not a texture; either way that field stays null.
    /// </summary>
    private IEnumerator InitTexs() {
        this.bgInGameTutorialTex = Resources.Load("Textures/Tutorials/Tutorial_box_new_2") as Texture;
        yield return new WaitForEndOfFrame();
        this.arrowInGameTutorial1Tex = Resources.Load("Textures/Tutorials/Tutorial_arrow_new") as Texture;
        yield return new WaitForEndOfFrame();
        this.arrowInGameTutorial2Tex = Resources.Load("Textures/Tutorials/Tutorial_arrow_new_right") as Texture;
        yield return new WaitForEndOfFrame();
        this.resetBtnTex = Resources.Load("Textures/Ingame/reset_button") as Texture;
        yield return new WaitForEndOfFrame();
        this.brakeBtnTex = Resources.Load("Textures/Ingame/phanh_L") as Texture;
        yield return new WaitForEndOfFrame();
        this.bgrBlackTex = Resources.Load("Textures/GUI v2/MainMenu/boxes/bgr_black") as Texture;
        yield return new WaitForEndOfFrame();
        this.tutorialGlowTex = Resources.Load("Textures/Ingame/Help/tutorial_glow") as Texture;
    }
    
    /// <summary>
    /// Advances the tutorial when showMessageCountdown, armed by ProcessAction or
    /// WaitProcessAction, runs out. Time.deltaTime is scaled time, so the countdown does not move
    /// while the time scale is zero. Only the frame that takes it from positive to zero or below
    /// acts, and that frame picks the next phase from one of three tables, depending on the mode
    /// flags.
    /// </summary>
    private void Update() {
        if (!this._isInGameTutorial) {
            return;
        }
        if (this.showMessageCountdown > 0f) {
            this.showMessageCountdown -= Time.deltaTime;
            if (this.showMessageCountdown <= 0f) {
                // Main run: ChangeNextTutorialPhase follows the full sequence from StartPhase to
                // EndPhase.
                if (!this.isTiltTutorial) {
                    if (!this.isDPadButtonTutorial) {
                        this.ChangeNextTutorialPhase();
                    } else if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.EndPhase) {
                        if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.StartPhase) {
                            if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.TurnRight) {
                                if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.TurnLeft) {
                                    this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.EndPhase);
                                } else {
                                    this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.IntroBrake);
                                }
                            } else {
                                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.TurnLeft);
                            }
                        } else {
                            this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.TurnRight);
                        }
                    } else {
                        this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.StartPhase);
                    }
                } else if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.EndPhase) {
                    if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.TitlControlIntro) {
                        if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.TitlControlLeft) {
                            if (this.inGameTutorialCurPhase != InGameTutorialManager.InGameTutorialEnum.TitlControlRight) {
                                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.EndPhase);
                            } else {
                                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.IntroBrake);
                            }
                        } else {
                            this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.TitlControlRight);
                        }
                    } else {
                        this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.TitlControlLeft);
                    }
                } else {
                    this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.TitlControlIntro);
                }
            }
        }
        return;
    }
    
    /// <summary>
    /// The null check lets callers ask before any instance has run Awake, where the plain
    /// IsInGameTutorial property would throw.
    /// </summary>
    public static bool IsTutorial() {
        if ((InGameTutorialManager.staticScript != null) && InGameTutorialManager.IsInGameTutorial) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Clears the mode and drawing flags, marks the tutorial active at StartPhase, then loads scene
    /// 10 with controller type 2. The property setters dereference staticScript, so an instance
    /// must already exist when this runs.
    /// </summary>
    public static void StartInGameTutorial() {
        InGameTutorialManager.IsTiltTutorial = false;
        InGameTutorialManager.IsDPadButtonTutorial = false;
        InGameTutorialManager.DrawTexture = false;
        InGameTutorialManager.HasMessage = false;
        InGameTutorialManager.CompleteTutorial = false;
        InGameTutorialManager.IsInGameTutorial = true;
        InGameTutorialManager.IsProcessingAction = false;
        InGameTutorialManager.DrawTutorialGlow = false;
        InGameTutorialManager.InGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.StartPhase;
        GameManager.TypeController = 2;
        GameManager.LoadScene(10);
        return;
    }
    
    /// <summary>
    /// Unity calls this once per GUI event, several times a frame, and everything here runs on each
    /// call, including the timers it advances. Order matters: the message and its tap button come
    /// first, then specific inputs, then the mode and end buttons. realTimeSinceLastChange is
    /// stamped last, so the next call measures the time since this one.
    /// </summary>
    private void OnGUI() {
        if (!this._isInGameTutorial) {
            return;
        }
        if (this.hasMessage) {
            // The 40% black overlay is drawn full-screen outside the group. The colour is then
            // restored so the message box itself draws at full opacity.
            GUI.color = this.opacity40Color;
            GUI.DrawTexture(this.fullSceneRect, this.bgrBlackTex);
            GUI.color = this.defaultColor;
            GUI.BeginGroup(this.parentGroupRect);
            this.DrawMessageTutorial(this.GetShowMessage());
            GUI.EndGroup();
            // An invisible button covering the whole screen turns any tap into ProcessAction. It
            // is only offered when the phase is not waiting for a specific input.
            if (!this.waitProcess && GUI.Button(this.fullscreenBtnRect, string.Empty, this.skin.GetStyle("NoBG"))) {
                this.ProcessAction();
            }
            // The glow grows from the centre of maxTutorialGlowRect to its full size as
            // scaleTutorialGlowTime runs from 0 to 5, then starts again. At 2.5 it is half size,
            // so a 120-wide glow is drawn 60 wide and centred. Time.fixedDeltaTime is a fixed
            // setting that the time scale does not change, so the pulse keeps running while the
            // game is frozen. The glow is drawn outside the group, in screen coordinates.
            if (this.drawTutorialGlow) {
                GUI.DrawTexture(this.startTutorialGlowRect, this.tutorialGlowTex);
                this.scaleTutorialGlowTime += Time.fixedDeltaTime;
                this.startTutorialGlowRect.x = this.maxTutorialGlowRect.center.x
                                               - ((this.maxTutorialGlowRect.width * this.scaleTutorialGlowTime) / 5f) / 2f;
                this.startTutorialGlowRect.y = this.maxTutorialGlowRect.center.y
                                               - ((this.maxTutorialGlowRect.height * this.scaleTutorialGlowTime) / 5f) / 2f;
                this.startTutorialGlowRect.width = (this.maxTutorialGlowRect.width * this.scaleTutorialGlowTime) / 5f;
                this.startTutorialGlowRect.height = (this.maxTutorialGlowRect.height * this.scaleTutorialGlowTime) / 5f;
                if (this.scaleTutorialGlowTime > 5f) {
                    this.scaleTutorialGlowTime = 0f;
                }
            }
        }
        // Waiting phases advance only through these inputs. In DPad mode an arrow key goes to
        // WaitProcessAction, which ignores a key that does not match the current TurnRight or
        // TurnLeft phase. In the other modes either arrow key calls ProcessAction.
        if (this.waitProcess) {
            if (Input.GetKeyDown(KeyCode.RightArrow)) {
                if (!InGameTutorialManager.IsDPadButtonTutorial) {
                    this.ProcessAction();
                } else {
                    this.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnRight);
                }
            } else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                if (!InGameTutorialManager.IsDPadButtonTutorial) {
                    this.ProcessAction();
                } else {
                    this.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnLeft);
                }
            }
            // The tilt phases poll the accelerometer on every OnGUI call, adding to valueAccel
            // until GetAccelation reports a full tilt.
            if ((this.inGameTutorialCurPhase == InGameTutorialManager.InGameTutorialEnum.TitlControlLeft)
                && this.GetAccelation(true)) {
                this.ProcessAction();
            }
            if ((this.inGameTutorialCurPhase == InGameTutorialManager.InGameTutorialEnum.TitlControlRight)
                && this.GetAccelation(false)) {
                this.ProcessAction();
            }
        }
        // The arrows blink on real time, so they keep blinking while the game is frozen. The gap
        // since the previous OnGUI call is added up, and isShowingArrow flips once the total
        // passes 0.75 seconds.
        if (this.drawArrowLeft || this.drawArrowRight) {
            this.flashArrow += Time.realtimeSinceStartup - this.realTimeSinceLastChange;
            if (this.flashArrow > 0.75f) {
                this.isShowingArrow = !this.isShowingArrow;
                this.flashArrow = 0f;
            }
        }
        // After EndPhase the two replay buttons appear. Each one arms a 2-second countdown, so
        // Update then starts that mode's steering sequence.
        if (this.completeTutorial && !GamePresentation.IsGamePaused) {
            if (GUI.Button(this.tiltTutorialRect, "Tilt Control", GameManager.Skin.GetStyle("InGameTutorialButton"))) {
                this.StartTiltTutorial();
            }
            if (GUI.Button(this.noButtonTutorialRect, "DPad Control", GameManager.Skin.GetStyle("InGameTutorialButton"))) {
                this.StartDPadTutorial();
            }
        }
        // END TUTORIAL is offered whenever no message is up and no specific input is awaited. The
        // flag is read before it is set, so a first-time player (stored 0, or no key, which GetInt
        // returns as 0) goes to scene 11 and a returning player goes to scene 1.
        if (!InGameTutorialManager.HasMessage && (!InGameTutorialManager.WaitProcess && GUI.Button(this.endTutorialRect, "END TUTORIAL", GameManager.Skin.GetStyle("InGameTutorialButton")))) {
            Utility.ChangeTimeScale(1f);
            int hadPlayedTutorial = PlayerPrefs.GetInt("hasPlayedNewTutorial");
            PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
            PlayerPrefs.SetInt("ShowTutorial", 0);
            GameManager.StopSoundLoop();
            if (hadPlayedTutorial != 0) {
                GameManager.LoadScene(1);
            } else {
                GameManager.LoadScene(11);
            }
        }
        this.realTimeSinceLastChange = Time.realtimeSinceStartup;
        return;
    }
    
    /// <summary>
    /// Switches input to control type 1 and has GamePresentation rebuild its layout for it.
    /// Clearing CompleteTutorial hides the mode buttons while the 2-second countdown runs.
    /// </summary>
    private void StartTiltTutorial() {
        this.showMessageCountdown = 2f;
        InGameTutorialManager.CompleteTutorial = false;
        this.isTiltTutorial = true;
        InputManager.ControlType = 1;
        GamePresentation.staticScript.InitRects(InputManager.ControlType);
        return;
    }
    
    /// <summary>
    /// Does the same as StartTiltTutorial for control type 0, but also calls InitRects again, so
    /// the steering boxes line up with the DPad rects that GamePresentation has just rebuilt.
    /// </summary>
    private void StartDPadTutorial() {
        this.showMessageCountdown = 2f;
        InGameTutorialManager.CompleteTutorial = false;
        this.isDPadButtonTutorial = true;
        InputManager.ControlType = 0;
        GamePresentation.staticScript.InitRects(InputManager.ControlType);
        this.InitRects();
        return;
    }
    
    /// <summary>
    /// Draws inside the group that OnGUI has begun, so every rect here is relative to
    /// parentGroupRect. The right arrow is rotated by angleArrow about its own centre, and the
    /// rotation is undone straight away so later GUI calls are not rotated.
    /// </summary>
    private void DrawMessageTutorial(string _message) {
        GUI.DrawTexture(this.bgTextRect, this.bgInGameTutorialTex);
        GUI.Box(this.boxTextRect, _message, this.boxTextStyle);
        if (this.drawTexture && (this.inGameTutorialCurPhase == InGameTutorialManager.InGameTutorialEnum.IntroReset)) {
            GUI.DrawTexture(this.resetBtnTexRect, this.resetBtnTex);
        }
        if (this.drawTexture && (this.inGameTutorialCurPhase == InGameTutorialManager.InGameTutorialEnum.IntroBrake)) {
            GUI.DrawTexture(this.brakeBtnRect, this.brakeBtnTex);
        }
        if (this.drawArrowLeft && this.isShowingArrow) {
            GUI.DrawTexture(this.arrow1Rect, this.arrowInGameTutorial1Tex);
        }
        if (this.drawArrowRight && this.isShowingArrow) {
            GUIUtility.RotateAroundPivot(this.angleArrow, this.arrow2Rect.center);
            GUI.DrawTexture(this.arrow2Rect, this.arrowInGameTutorial2Tex);
            GUIUtility.RotateAroundPivot(-this.angleArrow, this.arrow2Rect.center);
        }
        return;
    }
    
    /// <summary>
    /// Handles a tap, or an arrow key outside DPad mode, in the current phase. The listed phases
    /// resume play, hide the message and arm showMessageCountdown with the delay before Update
    /// moves on. That delay ranges from 0.1 s after LaunchNitro to 4 s after IntroItem. Every
    /// phase, listed or not, has isProcessingAction cleared at the end.
    /// </summary>
    public void ProcessAction() {
        switch (this.inGameTutorialCurPhase) {
            case InGameTutorialManager.InGameTutorialEnum.StartPhase: {
                GameModel.StartRace();
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 3f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_1: {
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 2f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_2: {
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 2f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroItem: {
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 4f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchNitro: {
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 0.1f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchDodge: {
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroReset: {
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.showMessageCountdown = 3f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlIntro: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 1f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlLeft: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 1.5f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlRight: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 3f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlIntro: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 1f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlLeft: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 1.5f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlRight: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 2f;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroBrake: {
                Utility.ChangeTimeScale(1f);
                InGameTutorialManager.WaitProcess = false;
                this.hasMessage = false;
                this.showMessageCountdown = 3f;
                break;
            }
            // Confirming the final message clears both mode flags and sets completeTutorial, so
            // OnGUI offers the Tilt and DPad replay buttons. Picking one sets its mode flag again
            // before its countdown expires.
            case InGameTutorialManager.InGameTutorialEnum.EndPhase: {
                Utility.ChangeTimeScale(1f);
                this.hasMessage = false;
                this.isTiltTutorial = false;
                this.isDPadButtonTutorial = false;
                this.completeTutorial = true;
                break;
            }
        }
        this.isProcessingAction = false;
        return;
    }
    
    /// <summary>
    /// Completes a phase that waits for a specific action, but only when _enum names the current
    /// phase; a mismatch changes nothing, not even isProcessingAction. Each case resumes play and
    /// hides the message. The countdown it sets is how long the player drives before the next
    /// message.
    /// </summary>
    public void WaitProcessAction(InGameTutorialManager.InGameTutorialEnum _enum) {
        if (_enum == this.inGameTutorialCurPhase) {
            switch (this.inGameTutorialCurPhase) {
                case InGameTutorialManager.InGameTutorialEnum.TurnRight: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    this.showMessageCountdown = 3f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                case InGameTutorialManager.InGameTutorialEnum.TurnLeft: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    this.showMessageCountdown = 4f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                case InGameTutorialManager.InGameTutorialEnum.NormalFire: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    this.showMessageCountdown = 1f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                case InGameTutorialManager.InGameTutorialEnum.DropFire:
                case InGameTutorialManager.InGameTutorialEnum.HomingFire:
                case InGameTutorialManager.InGameTutorialEnum.GlobalFire: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    this.showMessageCountdown = 5f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                // Selecting the drop form and refilling mana to 100 lets the player fire straight
                // away, and the 0.1-second countdown brings up the DropFire message almost at
                // once. LaunchHoming and LaunchGlobal do the same for their own forms.
                case InGameTutorialManager.InGameTutorialEnum.LaunchDrop: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Drop);
                    GameModel.PlayerCar.RestoreMana(100f);
                    this.showMessageCountdown = 0.1f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                case InGameTutorialManager.InGameTutorialEnum.LaunchHoming: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Homing);
                    GameModel.PlayerCar.RestoreMana(100f);
                    this.showMessageCountdown = 0.1f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                case InGameTutorialManager.InGameTutorialEnum.LaunchGlobal: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Global);
                    GameModel.PlayerCar.RestoreMana(100f);
                    this.showMessageCountdown = 0.1f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                // Launches the player's nitro and gives ten seconds of driving before the dodge
                // phase.
                case InGameTutorialManager.InGameTutorialEnum.NitroFire: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    Utility.ChangeTimeScale(1f);
                    GameModel.PlayerCar.LaunchNitro();
                    this.showMessageCountdown = 10f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
                // WasSwipeDodgeAmmo records that the dodge was made before play resumes.
                case InGameTutorialManager.InGameTutorialEnum.DodgeAmmo: {
                    this.drawArrowLeft = false;
                    this.drawArrowRight = false;
                    InGameTutorialManager.WasSwipeDodgeAmmo = true;
                    Utility.ChangeTimeScale(1f);
                    this.showMessageCountdown = 5f;
                    InGameTutorialManager.WaitProcess = false;
                    this.hasMessage = false;
                    break;
                }
            }
            this.isProcessingAction = false;
        }
        return;
    }
    
    /// <summary>
    /// Starts LaunchCounting on the registered instance. Because it dereferences staticScript, it
    /// must run after Awake.
    /// </summary>
    public static void OnSceneLoaded() {
        Debug.Log("OnSceneLoaded: " + Time.time);
        InGameTutorialManager.staticScript.StartCoroutine(InGameTutorialManager.staticScript.LaunchCounting());
        return;
    }
    
    /// <summary>
    /// Plays the pre-race sequence. It starts the countdown and stops the background sound; after
    /// 4.5 s the theme plays, after 1 s more the camera moves to the player's car, and after 2.5 s
    /// more it follows the car, 8 s in all. WaitForSeconds counts scaled time, so the sequence
    /// stalls while the time scale is zero.
    /// </summary>
    private IEnumerator LaunchCounting() {
        GamePresentation.StartCounting();
        GameManager.StopSoundBG();
        yield return new WaitForSeconds(4.5f);
        SoundManager.PlayBGM(SoundClipEnum.theme_menu, 0f, "Theme BG", true);
        yield return new WaitForSeconds(1f);
        CameraControl.DisableSlideCamera();
        CameraControl.MoveToTarget(GameModel.PlayerCar.carTransform);
        yield return new WaitForSeconds(2.5f);
        CameraControl.DisableSlideCamera();
        CameraControl.SetFollowTransform(GameModel.PlayerCar.carTransform);
        // Lap number and previous-match data are reset only at the end of the sequence, once the
        // camera is on the player.
        GameModel.LapNo = 1;
        GamePresentation.ResetDataOfPrevMatch();
        yield break;
    }
    
    /// <summary>
    /// Restores the saved controller type, or 2 when none is stored. It then puts the tutorial back
    /// to an inactive StartPhase with no message and no pending action.
    /// </summary>
    public void ResetDataTurorial() {
        if (!PlayerPrefs.HasKey("TypeController")) {
            GameManager.TypeController = 2;
        } else {
            GameManager.TypeController = PlayerPrefs.GetInt("TypeController");
        }
        this.hasMessage = false;
        InGameTutorialManager.WaitProcess = false;
        this._isInGameTutorial = false;
        InGameTutorialManager.WasSwipeDodgeAmmo = false;
        this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.StartPhase;
        this.isProcessingAction = false;
        return;
    }
    
    /// <summary>
    /// Maps each phase to its on-screen text. Every enum value has a case, so the empty string is
    /// returned only for a value outside the enum.
    /// </summary>
    private string GetShowMessage() {
        string message = string.Empty;
        switch (this.inGameTutorialCurPhase) {
            case InGameTutorialManager.InGameTutorialEnum.StartPhase: {
                message = "Welcome to the tutorial. Tap anywhere to continue";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TurnRight: {
                message = "Press right arrow to steer right";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TurnLeft: {
                message = "Press left arrow to steer left";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire: {
                message = "Press fire button to shoot. Normally, you will fire the default weapon of tank.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_1: {
                message = "After fired, the skill bar will be depleted then it\'ll restore overtime. You will have to wait until it full again.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_2: {
                message = "Hold Left and Right simulately will also act as shoot function";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroItem: {
                message = "You can collect items to kill your opponents faster but it might also harm you. Items have 5 type: " +
                     "drop , homing, global, nitro, trap.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchDrop: {
                message = "Press drop bomb button to enable drop weapon type.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.DropFire: {
                message = "Press fire button to release drop ammo. Drop ammo will activate when tanks collide with it.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchHoming: {
                message = "Press homing weapon button to enable homing weapon.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.HomingFire: {
                message = "Press fire button to shoot homing weapon. Homing weapon will chase enemies automatically.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchGlobal: {
                message = "Press global weapon button to enable global weapon.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.GlobalFire: {
                message = "Press fire button to shoot global weapon. Global weapon will chase all enemies.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchNitro: {
                message = "When nitro icon appear, you can click it to launch nitro";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NitroFire: {
                message = "Press nitro icon to boost your speed";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchDodge: {
                message = "When dodge icon appear, you could click left or right to dodge weapon.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.DodgeAmmo: {
                message = "Click left or right to dodge";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroReset: {
                message = "When you are stuck, you can click the reset button to bring you back on track";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlIntro: {
                message = "You are using tilt control. To drive, you have to tilt device.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlLeft: {
                message = "To drive left, tilt the device to the left.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlRight: {
                message = "To drive Right, tilt the device to the Right.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlIntro: {
                message = "You are using two fingers control. To drive, you only have to touch one side of the monitor.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlLeft: {
                message = "To drive left, touch the left side of the monitor.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlRight: {
                message = "To drive right, touch to the right side of the monitor.";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroBrake: {
                message = "When you want to brake, you can click brake button";
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.EndPhase: {
                message = "Congratulations! You have completed the tutorial";
                break;
            }
        }
        return message;
    }
    
    /// <summary>
    /// Moves the main run one step. The order is StartPhase, the three NoButtonControl phases,
    /// IntroBrake, NormalFire and its two follow-ups, IntroItem, then a launch-and-fire pair each
    /// for drop, homing and global, then LaunchNitro, NitroFire, LaunchDodge, DodgeAmmo, IntroReset
    /// and EndPhase. The first four steps go through ChangeTutorialPhase, and the rest set their
    /// state here. EndPhase, and any phase outside this chain, has no case and changes nothing.
    /// </summary>
    public void ChangeNextTutorialPhase() {
        Debug.Log("Utility.ChangeTimeScale(0);");
        switch (this.inGameTutorialCurPhase) {
            case InGameTutorialManager.InGameTutorialEnum.StartPhase: {
                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.NoButtonControlIntro);
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlIntro: {
                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.NoButtonControlLeft);
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlLeft: {
                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.NoButtonControlRight);
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlRight: {
                this.ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum.IntroBrake);
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroBrake: {
                // IntroBrake leads to NormalFire. The box moves beside the fire button with the
                // right arrow and the glow on it, and mana is refilled to 100 so the shot is
                // available.
                this.parentGroupRect = this.parentGroupFireRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.UseMainSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.NormalFire;
                GameModel.PlayerCar.RestoreMana(100f);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire: {
                this.parentGroupRect = this.parentGroupFire1Rect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.drawTutorialGlow = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.NormalFire_1;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                // NormalFire_1 explains the skill bar with the box raised above the fire button.
                // It is tap-to-continue, so WaitProcess is false.
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_1: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.drawTutorialGlow = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.NormalFire_2;
                GameModel.PlayerCar.RestoreMana(100f);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NormalFire_2: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.drawTutorialGlow = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.IntroItem;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            // IntroItem gives the player the drop form by adding it to SkillFormList and showing
            // its modifier button, then waits for that button to be pressed.
            case InGameTutorialManager.InGameTutorialEnum.IntroItem: {
                this.parentGroupRect = this.parentGroupDropRect;
                this.drawArrowLeft = true;
                this.drawArrowRight = false;
                this.SetTutorialGlowRect(GamePresentation.DropSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.LaunchDrop;
                GameModel.PlayerCar.SkillFormList.Add(SkillForm.Drop);
                GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Drop, true);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            // Once the drop form is selected, the box returns to the fire button for the shot
            // itself. LaunchGlobal to GlobalFire does the same, while LaunchHoming to HomingFire
            // keeps the glow on the homing button.
            case InGameTutorialManager.InGameTutorialEnum.LaunchDrop: {
                this.parentGroupRect = this.parentGroupFireRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.UseMainSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.DropFire;
                GameModel.PlayerCar.RestoreMana(100f);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.DropFire: {
                this.parentGroupRect = this.parentGroupHomingRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.HomingSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.LaunchHoming;
                GameModel.PlayerCar.SkillFormList.Add(SkillForm.Homing);
                GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Homing, true);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchHoming: {
                this.parentGroupRect = this.parentGroupFireRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.HomingSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.HomingFire;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.HomingFire: {
                this.parentGroupRect = this.parentGroupGlobalRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.GlobalSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.LaunchGlobal;
                GameModel.PlayerCar.SkillFormList.Add(SkillForm.Global);
                GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Global, true);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchGlobal: {
                this.parentGroupRect = this.parentGroupFireRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.UseMainSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.GlobalFire;
                GameModel.PlayerCar.RestoreMana(100f);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            // GlobalFire leads to LaunchNitro. The box and its contents switch to the smaller
            // nitro size, angleArrow becomes −30 and the player gets one nitro. This message is
            // tap-to-continue, and the next step adds a second nitro.
            case InGameTutorialManager.InGameTutorialEnum.GlobalFire: {
                this.parentGroupRect = this.parentGroupNitroRect;
                this.UpdateDetailsBoxRect(this.parentGroupNitroWidth, this.parentGroupNitroHeight);
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.drawTutorialGlow = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.LaunchNitro;
                this.angleArrow = -30f;
                ++GameModel.PlayerCar.NitroNo;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            // LaunchNitro leads to NitroFire, which waits for the nitro button. The button glows
            // and the right arrow is drawn rotated by −30 degrees.
            case InGameTutorialManager.InGameTutorialEnum.LaunchNitro: {
                this.parentGroupRect = this.parentGroupNitroRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = true;
                this.SetTutorialGlowRect(GamePresentation.NitroSkillRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.NitroFire;
                this.angleArrow = -30f;
                ++GameModel.PlayerCar.NitroNo;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            // NitroFire leads to LaunchDodge. The first AI car is moved behind the player and made
            // to fire a homing shot, so a shot is on its way once play resumes. angleArrow goes
            // back to 0.
            case InGameTutorialManager.InGameTutorialEnum.NitroFire: {
                this.parentGroupRect = this.parentGroupDodgeRect;
                this.UpdateDetailsBoxRect(this.parentGroupDodgeWidth, this.parentGroupDodgeHeight);
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.angleArrow = 0f;
                this.drawTutorialGlow = false;
                this.PlaceEnemyForLaunchDodge();
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.LaunchDodge;
                this.ActiveHomingAmmoOfEnemy();
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.LaunchDodge: {
                this.parentGroupRect = this.parentGroupDodgeRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.DodgeAmmo;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            // DodgeAmmo leads to IntroReset. The box returns to the default size beside the reset
            // button, and drawTexture lets the reset picture show.
            case InGameTutorialManager.InGameTutorialEnum.DodgeAmmo: {
                this.parentGroupRect = this.parentGroupIntroResetRect;
                this.UpdateDetailsBoxRect(this.parentGroupWidth, this.parentGroupHeight);
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.SetTutorialGlowRect(GamePresentation.ResetButtonRect);
                this.drawTutorialGlow = true;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.IntroReset;
                Utility.ChangeTimeScale(0f);
                this.drawTexture = true;
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.IntroReset: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.UpdateDetailsBoxRect(this.parentGroupWidth, this.parentGroupHeight);
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.drawTutorialGlow = false;
                this.inGameTutorialCurPhase = InGameTutorialManager.InGameTutorialEnum.EndPhase;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
        }
        return;
    }
    
    /// <summary>
    /// Sets a phase directly and applies its display state. Update uses this for the tilt and DPad
    /// replays, and ChangeNextTutorialPhase uses it for the first main-run steps. The phase is
    /// stored before the switch, so a value with no case here still becomes current, with no
    /// display change.
    /// </summary>
    public void ChangeTutorialPhase(InGameTutorialManager.InGameTutorialEnum _nextTutorialPhase) {
        this.inGameTutorialCurPhase = _nextTutorialPhase;
        switch (_nextTutorialPhase) {
            case InGameTutorialManager.InGameTutorialEnum.TitlControlIntro: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            // Both tilt steps zero valueAccel, so GetAccelation needs a fresh full tilt in the new
            // direction and a sum left over from the previous step does not count.
            case InGameTutorialManager.InGameTutorialEnum.TitlControlLeft: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.valueAccel = 0f;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TitlControlRight: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.valueAccel = 0f;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlIntro: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlLeft: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.NoButtonControlRight: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            // IntroBrake is tap-to-continue and sets drawTexture, so the brake picture appears in
            // the box.
            case InGameTutorialManager.InGameTutorialEnum.IntroBrake: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                this.drawTutorialGlow = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = true;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            // EndPhase restores the default box size, because the replay tables can send any phase
            // here.
            case InGameTutorialManager.InGameTutorialEnum.EndPhase: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.UpdateDetailsBoxRect(this.parentGroupWidth, this.parentGroupHeight);
                this.drawArrowLeft = false;
                this.drawArrowRight = false;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                this.drawTexture = false;
                InGameTutorialManager.WaitProcess = false;
                this.isProcessingAction = true;
                break;
            }
            // StartPhase places the box and freezes time. Unlike the other cases, it leaves
            // WaitProcess, isProcessingAction and the arrow flags as they were.
            case InGameTutorialManager.InGameTutorialEnum.StartPhase: {
                this.parentGroupRect = this.parentGroupStartRect;
                this.UpdateDetailsBoxRect(this.parentGroupWidth, this.parentGroupHeight);
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                break;
            }
            // TurnRight and TurnLeft put the box above the matching DPad button, make that button
            // glow, and wait for the matching arrow key through WaitProcessAction.
            case InGameTutorialManager.InGameTutorialEnum.TurnRight: {
                this.parentGroupRect = this.parentGroupRightSteerRect;
                this.drawArrowLeft = true;
                this.drawArrowRight = false;
                this.SetTutorialGlowRect(GamePresentation.DPadRightRect);
                this.drawTutorialGlow = true;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
            case InGameTutorialManager.InGameTutorialEnum.TurnLeft: {
                this.parentGroupRect = this.parentGroupLeftSteerRect;
                this.drawArrowLeft = true;
                this.drawArrowRight = false;
                this.SetTutorialGlowRect(GamePresentation.DPadLeftRect);
                this.drawTutorialGlow = true;
                Utility.ChangeTimeScale(0f);
                this.hasMessage = true;
                InGameTutorialManager.WaitProcess = true;
                this.isProcessingAction = true;
                break;
            }
        }
        return;
    }
    
    /// <summary>
    /// Gives the first living AI car the homing form, selects it and fires it at once. It indexes
    /// LivingAICars[0], so at least one AI car must be alive.
    /// </summary>
    private void ActiveHomingAmmoOfEnemy() {
        GameModel.LivingAICars[0].SkillFormList.Add(SkillForm.Homing);
        GameModel.LivingAICars[0].indexSkillForm = GameModel.LivingAICars[0].GetIndexSkillForm(SkillForm.Homing);
        GameModel.LivingAICars[0].UseSkill(GameModel.LivingAICars[0].CurrentSkill);
        return;
    }
    
    /// <summary>
    /// Moves the first AI car to the checkpoint 15 before the player's, wrapping below index 0 to
    /// the end of the checkpoint array. With 100 checkpoints and the player at 10, 10 − 15 = −5
    /// becomes 100 − 5 − 1 = 94. The car is placed 2 units up and 2 along world z from that
    /// checkpoint, given it as its current checkpoint, then turned into a tank.
    /// </summary>
    private void PlaceEnemyForLaunchDodge() {
        int checkPointIndex = GameModel.PlayerCar.CurrentCheckPointTranform.index - 15;
        if (checkPointIndex < 0) {
            checkPointIndex = TrackManager.checkPointTransforms.Length - Mathf.Abs(checkPointIndex) - 1;
        }
        GameModel.LivingAICars[0].CurrentCheckPointTranform = TrackManager.checkPointTransforms[checkPointIndex].GetComponent<Checkpoint>();
        GameModel.LivingAICars[0].carTransform.position = TrackManager.checkPointTransforms[checkPointIndex].position
                                                          + new Vector3(0f, 2f, 2f);
        GameModel.LivingAICars[0].TransformToTank();
        return;
    }
    
    /// <summary>
    /// Counts only samples past the threshold in the requested direction: x above 0.05 for right,
    /// or below −0.05 for left. Any other sample leaves valueAccel unchanged. The sum is compared
    /// with ±5, so a steady reading of 0.5 to the right completes after ten calls. Other platforms
    /// always get false, so there the tilt phases advance only through the arrow keys.
    /// </summary>
    private bool GetAccelation(bool isLeft) {
        if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)) {
            Vector3 acceleration = Input.acceleration;
            if ((acceleration.x > this.accelerometerSensitivity) && !isLeft) {
                this.valueAccel += acceleration.x;
                if (this.valueAccel >= this.accelerometerSensitivityMax) {
                    return true;
                }
                return false;
            }
            if ((acceleration.x < -this.accelerometerSensitivity) && isLeft) {
                this.valueAccel += acceleration.x;
                if (this.valueAccel <= -this.accelerometerSensitivityMax) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }
    
    /// <summary>
    /// True while a tap-to-continue message is pending: the tutorial is active, no specific input
    /// is awaited, and the phase's action has not been processed yet.
    /// </summary>
    public static bool HasIgnoreHandle(InGameTutorialManager.InGameTutorialEnum _enum) {
        if (InGameTutorialManager.IsTutorial() && (!InGameTutorialManager.WaitProcess && InGameTutorialManager.IsProcessingAction)) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// The full glow is 1.2 times the target rect on each axis and shares its centre. A 100×50
    /// button gives a 120×60 glow that starts 60 left of and 30 above the centre. The start rect is
    /// a zero-sized point at that centre, which OnGUI then grows.
    /// </summary>
    private void SetTutorialGlowRect(Rect _rect) {
        this.maxTutorialGlowRect = new Rect(
			_rect.center.x - _rect.width * 0.6f, 
			_rect.center.y - _rect.height * 0.6f, 
			_rect.width * 1.2f, 
			_rect.height * 1.2f);
        this.startTutorialGlowRect = new Rect(
			this.maxTutorialGlowRect.center.x, 
			this.maxTutorialGlowRect.center.y, 
			this.maxTutorialGlowRect.width * 0f, 
			this.maxTutorialGlowRect.height * 0f);
        return;
    }
    
    /// <summary>
    /// The numeric values do not drive progression. Each next phase is chosen by name in Update,
    /// ChangeNextTutorialPhase and ChangeTutorialPhase, so renumbering changes nothing in this
    /// class.
    /// </summary>
    public enum InGameTutorialEnum {
        StartPhase = 0,
        TurnRight = 1,
        TurnLeft = 2,
        NormalFire = 3,
        NormalFire_1 = 4,
        NormalFire_2 = 5,
        IntroItem = 6,
        LaunchDrop = 7,
        DropFire = 8,
        LaunchHoming = 9,
        HomingFire = 10,
        LaunchGlobal = 11,
        GlobalFire = 12,
        LaunchNitro = 13,
        NitroFire = 14,
        LaunchDodge = 15,
        DodgeAmmo = 16,
        IntroReset = 17,
        TitlControlIntro = 18,
        TitlControlLeft = 19,
        TitlControlRight = 20,
        NoButtonControlIntro = 21,
        NoButtonControlLeft = 22,
        NoButtonControlRight = 23,
        IntroBrake = 24,
        EndPhase = 25,
    }
    
    private GUISkin skin;
    /// <summary>
    /// The phase currently shown or being played. GetShowMessage, DrawMessageTutorial and both
    /// action handlers switch on it.
    /// </summary>
    private InGameTutorialManager.InGameTutorialEnum inGameTutorialCurPhase;
    public static InGameTutorialManager staticScript;
    private bool _isInGameTutorial;
    private bool isProcessingAction;
    private bool hasMessage;
    private bool waitProcess;
    private bool wasSwipeDodgeAmmo;
    /// <summary>
    /// The current message-box position. Each phase change sets it from one of the precomputed
    /// rects below, and OnGUI passes it to GUI.BeginGroup.
    /// </summary>
    private Rect parentGroupRect;
    private Rect parentGroupStartRect;
    private Rect parentGroupRightSteerRect;
    private Rect parentGroupLeftSteerRect;
    private Rect parentGroupFireRect;
    private Rect parentGroupFire1Rect;
    private Rect parentGroupDropRect;
    private Rect parentGroupHomingRect;
    private Rect parentGroupGlobalRect;
    private Rect parentGroupNitroRect;
    private Rect parentGroupDodgeRect;
    private Rect parentGroupIntroResetRect;
    private Rect fullSceneRect;
    private Rect bgTextRect;
    private Rect confirmBtnRect;
    private Rect skipBtnRect;
    private Rect boxTextRect;
    private Rect arrow1Rect;
    private Rect arrow2Rect;
    private Rect resetBtnTexRect;
    private Rect brakeBtnRect;
    private Rect fullscreenBtnRect;
    private Rect tiltTutorialRect;
    private Rect noButtonTutorialRect;
    private Rect endTutorialRect;
    /// <summary>
    /// maxTutorialGlowRect is the glow's final size. startTutorialGlowRect is the rect actually
    /// drawn, rewritten on each OnGUI call from maxTutorialGlowRect and scaleTutorialGlowTime.
    /// </summary>
    private Rect maxTutorialGlowRect;
    private Rect startTutorialGlowRect;
    private float scaleTutorialGlowTime;
    private Texture tutorialGlowTex;
    private Texture bgrBlackTex;
    private Texture bgInGameTutorialTex;
    private Texture arrowInGameTutorial1Tex;
    private Texture arrowInGameTutorial2Tex;
    private Texture resetBtnTex;
    private Texture brakeBtnTex;
    private GUIStyle boxTextStyle;
    private bool drawArrowLeft;
    private bool drawArrowRight;
    private bool drawTexture;
    /// <summary>
    /// Seconds of scaled time left before Update changes phase. Zero or less means no change is
    /// pending.
    /// </summary>
    private float showMessageCountdown;
    /// <summary>
    /// Real seconds gathered since the arrow last toggled, reset to 0 once they pass 0.75.
    /// </summary>
    private float flashArrow;
    /// <summary>
    /// Time.realtimeSinceStartup at the end of the previous OnGUI call. It is stamped even when no
    /// arrow is shown, so the first blink interval does not include the idle gap.
    /// </summary>
    private float realTimeSinceLastChange;
    private bool completeTutorial;
    private bool isShowingArrow;
    private bool isTiltTutorial;
    private bool isDPadButtonTutorial;
    private bool drawTutorialGlow;
    /// <summary>
    /// Sizes of the nitro, default and dodge message boxes, kept so UpdateDetailsBoxRect can be
    /// rerun when a phase switches between them.
    /// </summary>
    private float parentGroupNitroHeight;
    private float parentGroupNitroWidth;
    private float parentGroupHeight;
    private float parentGroupWidth;
    private float parentGroupDodgeWidth;
    private float parentGroupDodgeHeight;
    private Color defaultColor;
    private Color opacity80Color;
    private Color opacity60Color;
    private Color opacity40Color;
    private Color opacity20Color;
    /// <summary>
    /// Degrees the right arrow is rotated about its centre: −30 during the nitro phases and 0
    /// otherwise.
    /// </summary>
    private float angleArrow;
    /// <summary>
    /// Running sum of the qualifying accelerometer x readings for the current tilt step, zeroed
    /// when a tilt step starts.
    /// </summary>
    private float valueAccel;
    private float accelerometerSensitivity;
    private float accelerometerSensitivityMax;
}
