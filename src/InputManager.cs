/*
 * Reads touch input on mobile platforms each physics step and turns it into steering, skill, brake
 * and dodge actions for the player's car. The steering direction is published through the static
 * XMovement: -1 for left, 1 for right, 0 for none. A Began touch is checked against the skill
 * button, the dpad and the dodge area, Moved touches on a held dodge are read as sideways swipes,
 * and Moved or Stationary touches keep steering. All static properties go through the instance
 * stored in Start, so reading them before Start throws. OnGUI repeats most of this while
 * Time.timeScale is 0 and a tutorial is shown, because FixedUpdate is not called then.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start. Every static property reads and writes through it, so only the most recently
    /// started InputManager is reflected.
    /// </summary>
    private static InputManager staticScript;

    /// <summary>
    /// Copied from GameManager.TypeController in Start. With 0, fingers on both dpad sides brake;
    /// with 2, they use the first learned skill, and dpad touches also move the left and right
    /// rects.
    /// </summary>
    private int _controlType = 0;
    public static int ControlType
    {
        get { return staticScript._controlType; }
        set { staticScript._controlType = value; }
    }

    /// <summary>
    /// Set once a touch has steered. It lets FixedUpdate reset XMovement a single time when every
    /// finger lifts, rather than on each step.
    /// </summary>
    private bool isHoldingDpad = false;
    /// <summary>
    /// Set by a Began touch on the dodge area, outside the skill and dpad rects, and cleared by any
    /// touch that ends. Moved touches are read as dodge swipes only while it is set.
    /// </summary>
    private bool isHoldingDodge = false;

    private int currentFingerID = 0;

    private float origionalX = new float();


    /// <summary>
    /// Raw screen position, with the origin at the bottom left, where the dodge touch began; every
    /// dodge swipe is measured from it.
    /// </summary>
    private Vector2 origionalDodge = new Vector2();
    private Vector2 destinationDodge = new Vector2();
    /// <summary>
    /// Start of the current tutorial page swipe. It moves to the touch point after each page
    /// change, so one long swipe can turn several pages.
    /// </summary>
    private Vector2 origionalTutorial = new Vector2();
    private Vector2 destinationTutorial = new Vector2();
    /// <summary>
    /// Counts dodges in a row that the probability check turned into a fail; any success resets it
    /// to 0. CheckProbabilityDodgeSuccess reads it.
    /// </summary>
    private int numberOfDodgeFail = 0;

    private float _xMovement = 0f;
    public static float XMovement
    {
        get { return staticScript._xMovement; }
        // Every write is logged through DebugLogger.
        set { DebugLogger.Log("XMovement: " + value, 1f); staticScript._xMovement = value; }
    }

    private float _xRelative = 0f;
    public static float XRelative
    {
        get { return staticScript._xRelative; }
    }

    #region Shot Variables
    /// <summary>
    /// Seconds until the skill button takes another press. It starts at 1, so presses in the first
    /// second are ignored; FixedUpdate counts it down.
    /// </summary>
    private float shotCountdown = 1f;
    #endregion


    /// <summary>
    /// Rises while XMovement is 1; see the end of FixedUpdate for how it grows and decays.
    /// </summary>
    private int holdRightContinousFrames = 0;
    public static int RightContinousFrames
    {
        get { return staticScript.holdRightContinousFrames; }
    }

    private int holdLeftContinousFrames = 0;
    public static int LeftContinousFrames
    {
        get { return staticScript.holdLeftContinousFrames; }
    }
    



    /// <summary>
    /// Must run before any static property is used, since they all go through staticScript.
    /// </summary>
    private void Start()
    {
        staticScript = this;
        ControlType = GameManager.TypeController;
        Debug.Log("CONTROLLER: " + ControlType);
    }

    /// <summary>
    /// Returns true only when at least two touches are down, one of them in DPadLeftRect and one in
    /// DPadRightRect. Each touch's y is flipped to the top-left origin the GUI rects use. A side
    /// whose brake flag in GamePresentation is set is not tested, so a held brake on either side
    /// stops the pair from counting.
    /// </summary>
    private bool IsClickBothLeftRight()
    {
        bool result = false;

        bool hasTouchLeft = false, hasTouchRight = false;

        if (Input.touchCount > 1)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Vector2 converted = new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);
                if (!GamePresentation.isHoldingLeftBrake)
                {
                    if (GamePresentation.DPadLeftRect.Contains(converted))
                    {
                        hasTouchLeft = true;
                    }
                }
                if (!GamePresentation.isHoldingRightBrake)
                {
                    if (GamePresentation.DPadRightRect.Contains(converted))
                    {
                        hasTouchRight = true;
                    }
                }
            }

            if (hasTouchLeft && hasTouchRight)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Handles touches on mobile platforms only. The hold counters and the skill cooldown below are
    /// updated on every platform.
    /// </summary>
    private void FixedUpdate()
    {
       switch(Application.platform){
		    case RuntimePlatform.IPhonePlayer :
		    case RuntimePlatform.Android :
		    case RuntimePlatform.WP8Player :
			{
				if (Input.touchCount > 0)
		        {
					// Computed once before the loop, so every touch in this step sees the same
					// answer.
					bool isUsingBothSides = IsClickBothLeftRight();
		            for (int i = 0; i < Input.touchCount; i++)
		            {
		                // Each new touch is tested in this order: skill button, then the dpad,
		                // then the dodge area. With fingers on both dpad sides the dpad is
		                // skipped, and ControlType 0 brakes while ControlType 2 uses a skill.
		                if (Input.touches[i].phase == TouchPhase.Began)
		                {
		                    DetectShotClick(Input.touches[i].position);
		                    if (!isUsingBothSides)
		                    {
		                        DetectDpadClick(Input.touches[i].position);
		                    }
		                    else if (ControlType == 0)
		                    {
		                        GameModel.PlayerCar.IsBrake = true;
		                    }
		                    else if (ControlType == 2)
		                    {
		                        // Uses the skill at index 0 only when the car has at least its
		                        // mana cost.
		                        if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.LearnedSkill[0].ManaCost)
		                        {
		                            GamePresentation.staticScript.UseSkill();
		                        }
		                    }

		                    DetectDodgeClick(Input.touches[i].position);

		                    // Records where a tutorial page swipe starts.
		                    if (GamePresentation.HasDrawTutorial)
		                    {
		                        origionalTutorial = Input.touches[i].position;
		                    }
		                }
		                else if (Input.touches[i].phase == TouchPhase.Moved && isHoldingDodge && GamePresentation.HaveDrawDodgeButton && !GamePresentation.HaveActiveDodgeButton)
		                {
		                    // The dodge swipe is read only while a dodge touch is held and the
		                    // dodge button is drawn but not yet active. It needs just 5 pixels
		                    // sideways within 30 vertically. E.g. start (100,200), now (106,210):
		                    // dy 10 < 30 and 105 < 106, so it is a right swipe.
		                    destinationDodge = Input.touches[i].position;
		                    if (Mathf.Abs(origionalDodge.y - destinationDodge.y) < 30)
		                    {
		                        if (origionalDodge.x + 5 < destinationDodge.x)
		                        {
		                            GamePresentation.SliderDodgeButton(false);
		                            // A right swipe succeeds outright when AngleDir is negative
		                            // and otherwise goes through the probability check.
		                            if (GamePresentation.AngleDir < 0)
		                            {

		                                // Offline, or on the Photon master client, this device
		                                // decides the dodge. Other clients only move the slider.
		                                if (!NetworkControllerManager.HaveConnected() ||
		                                    (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                {
		                                    GameModel.PlayerCar.OnDodgeSuccess(false);
		                                    numberOfDodgeFail = 0;
		                                }
		                            }
		                            else
		                            {
		                                if (!NetworkControllerManager.HaveConnected() ||
		                                    (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                {
		                                    // Each fail raises numberOfDodgeFail, so the next
		                                    // check is more likely to pass.
		                                    if (CheckProbabilityDodgeSuccess())
		                                    {
		                                        GameModel.PlayerCar.OnDodgeSuccess(false);
		                                        numberOfDodgeFail = 0;
		                                    }
		                                    else
		                                    {
		                                        GameModel.PlayerCar.DodgeFail();
		                                        numberOfDodgeFail++;
		                                    }
		                                }
		                            }


		                            // Advances a tutorial that waits for the dodge-ammo swipe,
		                            // whatever the dodge outcome and on any client.
		                            if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo)
		                            {
		                                InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		                            }
		                        }
		                        else if (origionalDodge.x - 5 > destinationDodge.x)
		                        {
		                            // A left swipe mirrors the right one. It succeeds outright
		                            // when AngleDir is positive and passes true to OnDodgeSuccess.
		                            GamePresentation.SliderDodgeButton(true);
		                            if (GamePresentation.AngleDir > 0)
		                            {

		                                if (!NetworkControllerManager.HaveConnected() ||
		                                    (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                {
		                                    GameModel.PlayerCar.OnDodgeSuccess(true);
		                                    numberOfDodgeFail = 0;
		                                }
		                            }
		                            else
		                            {
		                                if (!NetworkControllerManager.HaveConnected() ||
		                                    (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                {
		                                    if (CheckProbabilityDodgeSuccess())
		                                    {
		                                        GameModel.PlayerCar.OnDodgeSuccess(true);
		                                        numberOfDodgeFail = 0;
		                                    }
		                                    else
		                                    {
		                                        GameModel.PlayerCar.DodgeFail();
		                                        numberOfDodgeFail++;
		                                    }
		                                }
		                            }

		                            if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo)
		                            {
		                                InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		                            }
		                        }
		                    }
		                }
		                else if (Input.touches[i].phase == TouchPhase.Moved && GamePresentation.HasDrawTutorial)
		                {
		                    // Because the dodge branch comes first, tutorial pages turn only when
		                    // no dodge is held. A page turns on a 35-pixel sideways move within 30
		                    // vertically: a right move goes back, a left move goes forward. The
		                    // start then moves to the touch, so a steady 100-pixel right swipe
		                    // turns back two pages (at about 36 and 72 pixels).
		                    destinationTutorial = Input.touches[i].position;
		                    if (Mathf.Abs(origionalTutorial.y - destinationTutorial.y) < 30)
		                    {
		                        if (origionalTutorial.x + 35 < destinationTutorial.x)
		                        {
		                            origionalTutorial = Input.touches[i].position;
		                            GamePresentation.CurTutorial--;
		                        }
		                        else if (origionalTutorial.x - 35 > destinationTutorial.x)
		                        {
		                            origionalTutorial = Input.touches[i].position;
		                            GamePresentation.CurTutorial++;
		                        }
		                    }
		                }
		                else if (Input.touches[i].phase == TouchPhase.Moved)
		                {
		                    // A moving finger keeps steering, unless fingers are on both dpad
		                    // sides.
		                    if (!isUsingBothSides)
		                    {
		                        DetectDpadClick(Input.touches[i].position);
		                    }
		                }
		                else if (Input.touches[i].phase == TouchPhase.Stationary)
		                {
		                    if (!isUsingBothSides)
		                    {
		                        DetectDpadClick(Input.touches[i].position);
		                    }
		                }
		                else if (Input.touches[i].phase == TouchPhase.Ended)
		                {
		                    // Any touch that ends clears the dodge hold, not only the touch that
		                    // began it.
		                    isHoldingDodge = false;
		                    origionalDodge = Vector2.zero;
		                }
		            }
		        }
		        else if (isHoldingDpad)
		        {
		            // With no fingers down, steering is reset once.
		            isHoldingDpad = false;
		            InputManager.XMovement = 0f;
		        }
			}
			break;
			}

        // The side being held gains 1 per step while the other side loses 10, and both lose 10
        // when XMovement is 0. A counter can step below zero and is set to 0 on the next step:
        // e.g. 5 becomes -5, then 0.
        if (InputManager.XMovement == 1)
        {
            holdRightContinousFrames++;
            if (holdLeftContinousFrames > 0)
            {
                holdLeftContinousFrames -= 10;
            }
            else
            {
                holdLeftContinousFrames = 0;
            }
        }
        else if (InputManager.XMovement == -1)
        {
            holdLeftContinousFrames++;
            if (holdRightContinousFrames > 0)
            {
                holdRightContinousFrames -= 10;
            }
            else
            {
                holdRightContinousFrames = 0;
            }
        }
        else
        {
            if (holdLeftContinousFrames > 0)
            {
                holdLeftContinousFrames -= 10;
            }
            else
            {
                holdLeftContinousFrames = 0;
            }

            if (holdRightContinousFrames > 0)
            {
                holdRightContinousFrames -= 10;
            }
            else
            {
                holdRightContinousFrames = 0;
            }
        }
      	
        // Counts the skill cooldown down in physics time; DetectShotClick sets it back to 1
        // second.
        if (shotCountdown > 0)
        {
            shotCountdown -= Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Check the probability dodge success.
    /// 0 fail -> false
    /// 1 fail -> 50% success
    /// 2 fail > 100% success
    /// </summary>
    /// <returns></returns>
    private bool CheckProbabilityDodgeSuccess()
    {
        if (numberOfDodgeFail == 0)
        {
            return false;
        }
        else if (numberOfDodgeFail == 1)
        {
            // With int bounds, Random.Range excludes 2, so the result is 0 or 1 and one prior fail
            // gives even odds.
            int i = UnityEngine.Random.Range(0, 2);

            return i == 0 ? true : false;
        }
        else if (numberOfDodgeFail >= 2)
        {
            return true;
        }

        // Reached only for a negative count, which this class never produces.
        return false;
    }

    /// <summary>
    /// Takes over from FixedUpdate while Time.timeScale is 0 and a tutorial is shown. OnGUI can be
    /// called several times per frame, and each call repeats this handling and the counter updates.
    /// </summary>
    void OnGUI()
    {
        if (Time.timeScale == 0f)
        {
            if (GamePresentation.HasDrawTutorial || InGameTutorialManager.IsTutorial())
            {
			   switch(Application.platform){
				    case RuntimePlatform.IPhonePlayer :
				    case RuntimePlatform.Android :
				    case RuntimePlatform.WP8Player :
					{
		                if (Input.touchCount > 0)
		                {
		                    // Began touches follow FixedUpdate's order but ignore ControlType:
		                    // with fingers on both dpad sides, steering is simply skipped.
		                    bool isUsingBothSides = IsClickBothLeftRight();
		                    for (int i = 0; i < Input.touchCount; i++)
		                    {
		                        if (Input.touches[i].phase == TouchPhase.Began)
		                        {
		                            DetectShotClick(Input.touches[i].position);
		                            if (!isUsingBothSides)
		                            {
		                                DetectDpadClick(Input.touches[i].position);
		                            }

		                            DetectDodgeClick(Input.touches[i].position);

		                            if (GamePresentation.HasDrawTutorial)
		                            {
		                                origionalTutorial = Input.touches[i].position;
		                            }
		                        }
		                        else if (Input.touches[i].phase == TouchPhase.Moved && isHoldingDodge && GamePresentation.HaveDrawDodgeButton && !GamePresentation.HaveActiveDodgeButton)
		                        {
		                            destinationDodge = Input.touches[i].position;
		                            if (Mathf.Abs(origionalDodge.y - destinationDodge.y) < 30)
		                            {
		                                if (origionalDodge.x + 5 < destinationDodge.x)
		                                {
		                                    GamePresentation.SliderDodgeButton(false);
		                                    // Unlike FixedUpdate, a swipe against AngleDir always
		                                    // fails here. No probability check is made and
		                                    // numberOfDodgeFail is left unchanged.
		                                    if (GamePresentation.AngleDir < 0)
		                                    {
		                                        if (!NetworkControllerManager.HaveConnected() ||
		                                            (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                        {
		                                            GameModel.PlayerCar.OnDodgeSuccess(false);
		                                        }
		                                    }
		                                    else
		                                    {
		                                        if (!NetworkControllerManager.HaveConnected() ||
		                                            (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                        {
		                                            GameModel.PlayerCar.DodgeFail();
		                                        }
		                                    }

		                                    if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo)
		                                    {
		                                        InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		                                    }
		                                }
		                                else if (origionalDodge.x - 5 > destinationDodge.x)
		                                {
		                                    GamePresentation.SliderDodgeButton(true);
		                                    if (GamePresentation.AngleDir > 0)
		                                    {
		                                        if (!NetworkControllerManager.HaveConnected() ||
		                                            (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                        {
		                                            GameModel.PlayerCar.OnDodgeSuccess(true);
		                                        }
		                                    }
		                                    else
		                                    {
		                                        if (!NetworkControllerManager.HaveConnected() ||
		                                            (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		                                        {
		                                            GameModel.PlayerCar.DodgeFail();
		                                        }
		                                    }

		                                    if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo)
		                                    {
		                                        InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		                                    }
		                                }
		                            }
		                        }
		                        else if (Input.touches[i].phase == TouchPhase.Moved && GamePresentation.HasDrawTutorial)
		                        {
		                            destinationTutorial = Input.touches[i].position;
		                            if (Mathf.Abs(origionalTutorial.y - destinationTutorial.y) < 30)
		                            {
		                                if (origionalTutorial.x + 35 < destinationTutorial.x)
		                                {
		                                    origionalTutorial = Input.touches[i].position;
		                                    GamePresentation.CurTutorial--;
		                                }
		                                else if (origionalTutorial.x - 35 > destinationTutorial.x)
		                                {
		                                    origionalTutorial = Input.touches[i].position;
		                                    GamePresentation.CurTutorial++;
		                                }
		                            }
		                        }
		                        else if (Input.touches[i].phase == TouchPhase.Stationary)
		                        {
		                            // Only a resting finger steers here, and only while XMovement
		                            // is 0, so a direction that is already set is not changed by
		                            // another resting finger.
		                            if (InputManager.XMovement == 0f)
		                            {
		                                DetectDpadClick(Input.touches[i].position);
		                            }
		                        }
		                        else if (Input.touches[i].phase == TouchPhase.Ended)
		                        {
		                            isHoldingDodge = false;
		                            origionalDodge = Vector2.zero;
		                        }
		                    }
		                }
		                else if (isHoldingDpad)
		                {
		                    isHoldingDpad = false;
		                    InputManager.XMovement = 0f;
		                }
					}
					break;
					}

                // Besides the counters, this path sets which dpad arrow GamePresentation
                // highlights.
                if (InputManager.XMovement == 1)
                {
                    GamePresentation.IsDrawingDpadRight = true;
                    GamePresentation.IsDrawingDpadLeft = false;
                    holdRightContinousFrames++;
                    if (holdLeftContinousFrames > 0)
                    {
                        holdLeftContinousFrames -= 10;
                    }
                    else
                    {
                        holdLeftContinousFrames = 0;
                    }
                }
                else if (InputManager.XMovement == -1)
                {
                    GamePresentation.IsDrawingDpadRight = false;
                    GamePresentation.IsDrawingDpadLeft = true;
                    holdLeftContinousFrames++;
                    if (holdRightContinousFrames > 0)
                    {
                        holdRightContinousFrames -= 10;
                    }
                    else
                    {
                        holdRightContinousFrames = 0;
                    }
                }
                else
                {
                    GamePresentation.IsDrawingDpadRight = false;
                    GamePresentation.IsDrawingDpadLeft = false;

                    if (holdLeftContinousFrames > 0)
                    {
                        holdLeftContinousFrames -= 10;
                    }
                    else
                    {
                        holdLeftContinousFrames = 0;
                    }

                    if (holdRightContinousFrames > 0)
                    {
                        holdRightContinousFrames -= 10;
                    }
                    else
                    {
                        holdRightContinousFrames = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flips y to the top-left origin, then sets XMovement to -1 or 1 when the touch is in a dpad
    /// side rect but outside that side's brake area. A touch outside both rects leaves XMovement as
    /// it was. The right test runs last, so a point in both rects ends at 1. In a waiting tutorial,
    /// a right touch reports TurnRight and every other touch, a left one or a miss, reports
    /// TurnLeft; outside the dpad-button tutorial, ProcessAction is called instead.
    /// </summary>
    private void DetectDpadClick(Vector2 position)
    {
        position.y = Screen.height - position.y;
       
        if (!GamePresentation.IsInLeftBrakeArea(position) &&
            GamePresentation.DPadLeftRect.Contains(position) &&
            (!GamePresentation.PauseButtonRect.Contains(position) ||
            !GamePresentation.ResetButtonRect.Contains(position)))
        {
            InputManager.XMovement = -1f;
            isHoldingDpad = true;
            if (ControlType == 2)
            {
                // With ControlType 2, passes the touch point to GamePresentation.UpdateLRRect,
                // with true for the left side.
                GamePresentation.UpdateLRRect(position, true);
            }
        }

        if (!GamePresentation.IsInRightBrakeArea(position) &&
            GamePresentation.DPadRightRect.Contains(position))
        {
            if (!GamePresentation.PauseButtonRect.Contains(position) ||
                !GamePresentation.ResetButtonRect.Contains(position))
            {
                InputManager.XMovement = 1f;
                isHoldingDpad = true;
                if (ControlType == 2)
                {
                    GamePresentation.UpdateLRRect(position, false);
                }
            }

            if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
            {
                if (InGameTutorialManager.IsDPadButtonTutorial)
                {
                    InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnRight);
                }
                else
                {
                    InGameTutorialManager.staticScript.ProcessAction();
                }
            }
        }
        else
        {
            DebugLogger.Log("Not right " + position, 1f);

            if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
            {
                if (InGameTutorialManager.IsDPadButtonTutorial)
                {
                    InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnLeft);
                }
                else
                {
                    InGameTutorialManager.staticScript.ProcessAction();
                }
            }
        }
    }

    /// <summary>
    /// Presses the main skill button at most once per second. A touch in UseMainSkillRect is
    /// ignored while shotCountdown is above 0, and otherwise resets it to 1.
    /// </summary>
    private void DetectShotClick(Vector2 position)
    {
        position.y = Screen.height - position.y;

        if (shotCountdown <= 0)
        {
            if (GamePresentation.UseMainSkillRect.Contains(position))
            {
                GamePresentation.ClickedUseSkillButton();
                shotCountdown = 1f;
            }
        }
    }

    /// <summary>
    /// Starts a dodge hold only when the dodge button is drawn and the touch misses the skill
    /// button and both dpad rects.
    /// </summary>
    private void DetectDodgeClick(Vector2 position)
    {
        Vector2 converted = new Vector2(position.x, Screen.height - position.y);

        if (GamePresentation.HaveDrawDodgeButton)
        {
            if (!GamePresentation.UseMainSkillRect.Contains(converted) &&
            !GamePresentation.DPadLeftRect.Contains(converted) &&
            !GamePresentation.DPadRightRect.Contains(converted))
            {
                // Keeps the raw bottom-left position, since the swipe code compares raw touch
                // positions; only the rect tests use the flipped copy.
                origionalDodge = position;
                isHoldingDodge = true;
            }
        }
    }
}
