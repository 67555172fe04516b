/*
 * Drives a computer car. On each visible physics step it counts toward a speed-dependent turn
 * check. When a check is due, CheckTurn refreshes obstacle and cyclone avoidance, scores holding
 * course against a small left or right turn, and lets Utility.RandomedAction pick one; CheckBrake
 * then brakes on sharp angles. Between checks, a chosen turn is held while the car's forward still
 * misses targetDirection. The steering target comes from GetMoveTargetPoint (waypoint, else
 * nemesis, else straight ahead); an obstacle avoid point overrides it first, then a nearby
 * modifier box. Waypoint triggers reported by Controller advance the target, and the same step
 * hands out skill forms on a timer and periodically tries skills and nitro.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;


/// <summary>
/// Controller's Start, FixedUpdate and waypoint trigger handling call into this class through
/// _Start, _FixedUpdate and OnEnteredWaypoint.
/// </summary>
public class AIController : Controller
{
    /// <summary>
    /// Selects which routine PerformState runs each step; it changes only through ActivateState.
    /// </summary>
    private AISTATE currentAIState;
    /// <summary>
    /// Car to chase when no waypoint is targeted, since GetMoveTargetPoint falls back to it.
    /// AIController itself never assigns it; DeadmatchAIController does.
    /// </summary>
    protected Car nemesis;
    /// <summary>
    /// Cached region count, so ShouldChangeToVisible can measure region distance both ways round a
    /// closed loop.
    /// </summary>
    private int regionListCount;
    /// <summary>
    /// Waypoint currently steered at. It starts at the first entry of TrackManager.WayPointsList
    /// and advances in UpdateTargetWaypoint; null makes GetMoveTargetPoint use nemesis instead.
    /// </summary>
    protected Transform targettingWaypoint;
    /// <summary>
    /// Track index of targettingWaypoint. Entering a waypoint with a lower index is ignored unless
    /// hasFreeWaypointRegister is set.
    /// </summary>
    protected int currentWaypointIndex;
    /// <summary>
    /// When true, the next waypoint entered updates the target whatever its index. It is set after
    /// a car reset or after two out-of-order entries, and cleared once used.
    /// </summary>
    protected bool hasFreeWaypointRegister = false;

    /// <summary>
    /// Sideways weight of the two angled feeler rays. It grows by one on each check where both rays
    /// hit, and drops back to 1 as soon as either is clear.
    /// </summary>
    private float fanWidth = 1f;

	/// <summary>
	/// Shared steering direction. CheckBrake and each scoring method rewrite it, and the
	/// turn-holding code in PerformVisibleState reads it, so the order of those calls decides which
	/// value is used.
	/// </summary>
	private Vector3 targetDirection;
	
	/// <summary>
	/// Position of a nearby modifier box to drive into; Vector3.zero means none. When set, it
	/// replaces the move target unless an obstacle avoid point exists.
	/// </summary>
	private Vector3 targetingTurnPoint;
    /// <summary>
    /// Point to steer away from; Vector3.zero means nothing to avoid. The scoring methods penalise
    /// facing toward it.
    /// </summary>
    private Vector3 avoidancePoint;
	/// <summary>
	/// While true, CheckTurn copies cycloneTransform's position into avoidancePoint on every check,
	/// so a moving cyclone is tracked and obstacle raycasts are skipped.
	/// </summary>
	private bool isAvoidingCyclone;
	private Transform cycloneTransform;

    /// <summary>
    /// Base seconds between turn checks, before speed, rank and lead adjustments.
    /// </summary>
    private float _turnCheckInterval = 0.1f;
    private float TurnCheckInterval
    {
        get
        {
            if (GameModel.CurrentGameMode == GAME_MODE.RACE)
            {
                // In race mode the interval shrinks with speed above 25 and with each rank further
                // back (0.01 s per rank step), and grows by up to 0.5 s while this car leads the
                // player. Example: speed 50, rank 2, no extra gives 0.1/2 - 0.02 = 0.03 s. It never
                // drops below two physics ticks, so each turn is still held for at least one.
                return Mathf.Max(2 * Time.fixedDeltaTime, _turnCheckInterval / Mathf.Max(1, carScript.CurrentSpeed / 25f) - 0.01f * carScript.currentRank + additionalTurnCheckInterval);
            }
            else
            {
                // Outside race mode only the speed scaling applies: speed 50 gives 0.1 / 2 = 0.05
                // s, and any speed up to 25 keeps 0.1 s.
                return _turnCheckInterval / Mathf.Max(1, carScript.CurrentSpeed / 25f);
            }
        }
    }

    /// <summary>
    /// Raycast mask set in _Start to a single physics layer; only colliders on it count as
    /// obstacles.
    /// </summary>
    private int obstacleLayerMask;
    /// <summary>
    /// Point beside a detected obstacle to steer toward; Vector3.zero means none. It outranks both
    /// the box target and the move target, and CheckTurn clears it at each check.
    /// </summary>
    private Vector3 obstacleAvoidPoint;
	
    /// <summary>
    /// Seconds of holding no skill form before one is granted. _Start sets it from the map's star
    /// count.
    /// </summary>
    protected float autoGainModifierInterval = 30f;
    private float timeSinceLastGainModifier;

    //custom turn ratio
    private float[] customTurnRatioEachCars = {0, 0.5f, 1, 1, 1, 1};
	
	/// <summary>
	/// Extra seconds added to the race turn-check interval. It grows toward 0.5 while this car
	/// ranks ahead of the player and resets to 0 otherwise.
	/// </summary>
	private float additionalTurnCheckInterval;
	
	/// <summary>
	/// Time accumulated toward the next turn check. It is reduced rather than zeroed after a check,
	/// so leftover time carries over.
	/// </summary>
	private float timeSinceLastTurnCheck;
	//logic
	private float handlingValue;
	/// <summary>
	/// Seconds left to keep steering left or right after a check chose that turn. While either is
	/// positive, the next check comes after only a fifth of the interval.
	/// </summary>
	private float turningLeftDurationRemain;
	private float turningRightDurationRemain;
	private Vector3 forwardVectorBeforeTurn;
	private DateTime lastCheckTime;
    private float timeSinceStartStucking;

	/// <summary>
	/// Seconds until the next skill and nitro attempt. Starting at 5 keeps both quiet just after
	/// the start, and every use of a skill by any AI pushes this back.
	/// </summary>
	private float checkUseSkillCountdown = 5;
	
	/// <summary>
	/// Counts down on waypoint entries below the current index; reaching 0 turns on free
	/// registration.
	/// </summary>
	private int wayPointUpdateRetrict = 2;
	
	protected override void _Start()
	{
		// Cached once, so regions added later are not counted.
		regionListCount = TrackManager.RegionList.Count;
		targettingWaypoint = TrackManager.WayPointsList[0];
        carScript.ExtraThrottleForce = 1500;
        //set name
		string carName = Common.GetTankName(carScript.carNumber, carScript.carUpgrade);
		carScript.carName = carName;
		// The display name is set here only in offline deathmatch.
		if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH && !GameManager.IsMultiplay)
		{
			carScript.SetDisplayName(carName);
		}
	    GameModel.AddAICar(carScript);
		// Only the connected master client sends the name along with this car's network view id.
		if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
		{
			NetworkControllerManager.SendNameServerToClient(carScript.carName, carScript._networkView.viewID, true, 0);
		}

	    // Bit mask selecting layer 10 alone, used by every feeler raycast.
	    obstacleLayerMask = 1 << 10;

        //moving tactic parameters
		handlingValue = Common.HandlingCars[carScript.carNumber - 1][carScript.carUpgrade];

        //gainning modifier parameters
        autoGainModifierInterval = 80 - 10 * GameModel.StarCurrentMap;
        //first map. We give extra time to AI for deploying modifier
	    if (GameModel.StarCurrentMap == 0)
	    {
	        autoGainModifierInterval = 60;
	    }
		// Random.Range with int arguments excludes the upper bound, so the jitter is -20 to 19 s.
		// Two stars gives 80 - 20 = 60 s before jitter; zero stars uses 60 instead of 80.
		autoGainModifierInterval += Random.Range(-20, 20);
	}
	
    // Active
    protected override void _FixedUpdate(float deltaTime)
    {
        PerformState(deltaTime);
    }

    // Turn state to component
    private void PerformState(float deltaTime)
    {
        // Simulating state only waits to become Visible, so no steering, skills or grants run
        // then.
        switch (currentAIState)
        {
            case AISTATE.Visible:
                PerformVisibleState(deltaTime);
				break;
			case AISTATE.Simulating:
			    PerformSimulatingState(deltaTime);
				break;
		}
	}
	
	private void PerformVisibleState(float deltaTime)
	{
	    // Holding any skill form keeps the grant timer at zero, so forms are granted only while
	    // the list is empty.
	    if (carScript.SkillFormList.Count > 0)
	    {
	        timeSinceLastGainModifier = 0;
	    }
		else
		{
            timeSinceLastGainModifier += deltaTime;
            if (timeSinceLastGainModifier >= autoGainModifierInterval)
            {
                timeSinceLastGainModifier = 0;
                SkillForm givenSkillForm = carScript.GetRandomizeSkillForm();
                // The car one rank behind the player gets a homing form instead of the random one.
                // Half an interval is pre-added to its timer, so its next grant comes after half
                // the usual wait.
                if (carScript.currentRank == GameModel.PlayerCar.currentRank + 1)
                {
                    //provide homing missile
                    givenSkillForm = SkillForm.Homing;
                    timeSinceLastGainModifier += autoGainModifierInterval/2;
                }
                carScript.SkillFormList.Add(givenSkillForm);
            }
		}

	    // The timer stops growing once it reaches the interval, so at most one check runs per
	    // step.
	    if (timeSinceLastTurnCheck < TurnCheckInterval)
	    {
	        timeSinceLastTurnCheck += deltaTime;
	    }

        if (nemesis != null)
        {
            Debug.DrawLine(carScript.carTransform.position, nemesis.carTransform.position, Color.red);
        }
        else if (targettingWaypoint != null)
        {
            Debug.DrawLine(carScript.carTransform.position, targettingWaypoint.position, Color.magenta);
        }

	    if (timeSinceLastTurnCheck >= TurnCheckInterval)
	    {
            CheckTurn(deltaTime);
            CheckBrake();
            // While a turn is running only a fifth is subtracted: with a 0.1 s interval the timer
            // keeps 0.08 s and needs just 0.02 s more for the next check.
            if (turningLeftDurationRemain + turningRightDurationRemain > 0)
            {
                timeSinceLastTurnCheck -= TurnCheckInterval / 5;
            }
            else
            {
                timeSinceLastTurnCheck -= TurnCheckInterval;
            }
	    }
        //turning left - right implements
        if (turningLeftDurationRemain > 0)
	    {
	        turningLeftDurationRemain -= deltaTime;
			// DontTurnTemptingValue is always evaluated here and refreshes targetDirection, which
			// the angle test below reads. A strong urge to hold course (10 or more) cancels the
			// turn, but only when this car's rank number is larger than the player's.
			if (DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank)
			{
				turningLeftDurationRemain = 0;
			}
	        // Steering continues only while forward is more than 1/ratio degrees off
	        // targetDirection (1 degree for a ratio of 1, 2 degrees for 0.5). It also requires
	        // AngleDir to report the target on the negative side, which this code steers left
	        // toward.
	        if (Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1/customTurnRatioEachCars[carScript.carNumber])
	        {
	            float f = LeftRightTest.AngleDir(carScript.carTransform.forward, targetDirection, Vector3.up);
	            if (f < 0)
	            {
	                carScript.TurnLeft(0f);
	                // The IsHoldingTurnLeft setter sends press and release calls only when the
	                // value changes, so setting it every step does not repeat them.
	                IsHoldingTurnLeft = true;
	            }
	            else
	            {
	                IsHoldingTurnLeft = false;
	            }
	        }
	        else
	        {
                IsHoldingTurnLeft = false;
	        }
	    }
	    else
	    {
            IsHoldingTurnLeft = false;
	    }

        if (turningRightDurationRemain > 0)
        {
            turningRightDurationRemain -= deltaTime;

			if (DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank)
			{
				turningRightDurationRemain = 0;
			}

            // Mirror of the left case: the car steers right only while AngleDir reports the target
            // on the positive side.
            if (Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1 / customTurnRatioEachCars[carScript.carNumber])
            {
                float f = LeftRightTest.AngleDir(carScript.carTransform.forward, targetDirection, Vector3.up);
                if (f > 0)
                {
                    IsHoldingTurnRight = true;
                    carScript.TurnRight(0f);
                }
                else
                {
                    IsHoldingTurnRight = false;
                }
            }
            else
            {
                IsHoldingTurnRight = false;
            }
        }
        else
        {
            IsHoldingTurnRight = false;
        }
	    //Skill check
	    if (checkUseSkillCountdown >= 0)
	    {
	        checkUseSkillCountdown -= deltaTime;
	        
	        if (GameManager.CurrentSceneIndex != 10 && checkUseSkillCountdown <= 0)
	        {
	            CheckUseSkill();
				CheckUseNitro();
	        }
	    }

	    // ShouldChangeToSimulating returns false in this class, so this branch never switches
	    // state here.
	    if (ShouldChangeToSimulating() == true)
		{
            ActivateState(AISTATE.Simulating);
		}
		
		if (carScript.currentRank < GameModel.PlayerCar.currentRank)
		{
            if (additionalTurnCheckInterval < 0.5f)
                additionalTurnCheckInterval += deltaTime;
		}
		else
		{
			additionalTurnCheckInterval = 0;
		}
	}
	/// <summary>
	/// Refreshes avoidance, then hands the three scores to Utility.RandomedAction. Index 0 (hold
	/// course) leaves any running turn alone, while 1 or 2 starts a new left or right turn.
	/// </summary>
	private void CheckTurn(float deltaTime)
    {
        // The avoid point only lasts until the next check, so it must be found again then or
        // steering goes back to the normal target.
        obstacleAvoidPoint = Vector3.zero;
		if (isAvoidingCyclone)
		{
			avoidancePoint = cycloneTransform.position;
		}
		else
        {
            CheckObstacleAvoidance();
		}
		int dontTurnTemptingValue = DontTurnTemptingValue();
		
		int turnLeftTemptingValue = 0;
		int turnRightTemptingValue = 0;

        // A car that has lost control keeps both turn scores at 0.
        if (!carScript.IsLostControl())
        {
			turnLeftTemptingValue = TurnLeftTemptingValue();
			turnRightTemptingValue = TurnRightTemptingValue();
        }
		
		//randomize
		List<int> actionValues = new List<int>();
		actionValues.Add(dontTurnTemptingValue);
		actionValues.Add(turnLeftTemptingValue);
		actionValues.Add(turnRightTemptingValue);
		
		int decidedAction = Utility.RandomedAction(actionValues);
		//action turning
		switch (decidedAction)
		{
			case 1: //left
                forwardVectorBeforeTurn = carScript.carTransform.forward;
                lastCheckTime = DateTime.Now;
                // The turn length scales with the rest of the interval and inversely with
                // handling. Interval 0.1 s, step 0.02 s and handling 30 give 0.08 * 30 / 30 = 0.08
                // s; handling 60 halves that.
                turningLeftDurationRemain = (TurnCheckInterval - deltaTime) * 30 / handlingValue;
				break;
            case 2: //right     
                forwardVectorBeforeTurn = carScript.carTransform.forward;
                lastCheckTime = DateTime.Now;
                turningRightDurationRemain = (TurnCheckInterval - deltaTime) * 30 / handlingValue;
				break;
		}
	}

    /// <summary>
    /// Rebuilds targetDirection with the same priority as the scoring methods, flattened to the
    /// horizontal plane. This is the value the turn-holding code uses until DontTurnTemptingValue
    /// next rewrites it.
    /// </summary>
    private void CheckBrake()
    {
        //braking
        targetDirection = GetMoveTargetPoint() - carScript.carTransform.position;

        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
        }
		else if (targetingTurnPoint != Vector3.zero)
		{
			//priority movement?
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
		}
        targetDirection.y = 0;
        // Drops forward's vertical part so slopes don't inflate the angle.
        Vector3 forward = carScript.carTransform.forward - carScript.carTransform.forward.y*Vector3.up;
        var angleWithTargetDir = Vector3.Angle(forward, targetDirection);
        // Above 60 degrees off target the car brakes for half an interval; the angle is passed on
        // as well.
        if (angleWithTargetDir > 60 && !carScript.IsLostControl())
        {
            carScript.Brake(TurnCheckInterval/2, angleWithTargetDir);
        }
    }

	//Make assumption that car turns left and car turns right, find max value
	
    //tempting NOT TURN right now
    private int DontTurnTemptingValue()
    {
        // With the target within 10 degrees, the hold score is half its distance: 40 units gives
        // 20. Otherwise it is (45 - angle) truncated, then divided by 20 as an integer, so 90
        // degrees gives -45 / 20 = -2 and 30 degrees gives 0. Facing within 10 degrees of the
        // avoidance point costs 45.
        int tempValue = 0;

        targetDirection = GetMoveTargetPoint() - carScript.carTransform.position;

        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
        }
        else if (targetingTurnPoint != Vector3.zero)
        {
            //priority movement?
            targetDirection = targetingTurnPoint - carScript.carTransform.position;
        }

        //tempting to turn by going on target?
        float angleToTarget = Vector3.Angle(targetDirection, carScript.carTransform.forward);
        if (avoidancePoint != Vector3.zero)
        {
            float angleToAvoidancePoint = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
            if (angleToAvoidancePoint < 10)
            {
                tempValue -= 45;
            }
        }

        if (angleToTarget < 10)
        {
            tempValue += (int)(targetDirection.magnitude/2);
        }
        else
        {
            tempValue += (int)(45 - angleToTarget)/20;
        }
        return tempValue;
    }
	
	//tempting turn left right now
	private int TurnLeftTemptingValue()
	{
		// Probes a left turn by rotating forward testAngle degrees about the y axis and adds 20 if
		// that brings the target closer in angle. The probe shrinks from 5 to 1 degree when
		// steering at an obstacle point or box.
		int tempValue = 0;
        float testAngle = 5;

        targetDirection = GetMoveTargetPoint() - carScript.carTransform.position;

        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
            testAngle = 1;
        }
        else if (targetingTurnPoint != Vector3.zero)
        {
			//priority movement?
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
            testAngle = 1;
        }

        Vector3 turnLeftForwardDirection = Quaternion.Euler(0, -testAngle, 0) * carScript.carTransform.forward;
		float angleToTargetWhenTurnLeft = Vector3.Angle(targetDirection, turnLeftForwardDirection);
        float angleToTarget = Vector3.Angle(targetDirection, carScript.carTransform.forward);
        if (angleToTargetWhenTurnLeft < angleToTarget)
		{
            tempValue += 20;
		}

        // Turning away from the avoidance point adds 20, turning toward it takes 20, and equal
        // angles change nothing. targetDirection is set to the probe here, but CheckBrake rewrites
        // it after CheckTurn.
        if (avoidancePoint != Vector3.zero)
        {
            float angleToAvoidancePoint = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
            float angleToAvoidancePointWhenTurnLeft = Vector3.Angle(avoidancePoint - carScript.carTransform.position, turnLeftForwardDirection);
            targetDirection = turnLeftForwardDirection;
            if (angleToAvoidancePointWhenTurnLeft < angleToAvoidancePoint)
            {
                tempValue -= 20;
            }
            if (angleToAvoidancePointWhenTurnLeft > angleToAvoidancePoint)
            {
                tempValue += 20;
            }
        }

		return tempValue;
	}
	
	//tempting turn right right now
	private int TurnRightTemptingValue()
	{
		// Mirror of TurnLeftTemptingValue, with the probe rotated by +testAngle.
		int tempValue = 0;
        float testAngle = 5;

        targetDirection = GetMoveTargetPoint() - carScript.carTransform.position;

        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
            testAngle = 1;
        }
        else if (targetingTurnPoint != Vector3.zero)
        {
			//priority movement?
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
            testAngle = 1;
        }

		Vector3 turnRightForwardDirection = Quaternion.Euler(0, testAngle, 0) * carScript.carTransform.forward;
        float angleToTargetWhenTurnRight = Vector3.Angle(targetDirection, turnRightForwardDirection);
        float angleToTarget = Vector3.Angle(targetDirection, carScript.carTransform.forward);
        if (angleToTargetWhenTurnRight < angleToTarget)
        {
            tempValue += 20;
        }

        if (avoidancePoint != Vector3.zero)
        {
            float angleToAvoidancePoint = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
            float angleToAvoidancePointWhenTurnRight = Vector3.Angle(avoidancePoint - carScript.carTransform.position, turnRightForwardDirection);
            targetDirection = turnRightForwardDirection;
            if (angleToAvoidancePointWhenTurnRight < angleToAvoidancePoint)
            {
                tempValue -= 20;
            }
            if (angleToAvoidancePointWhenTurnRight > angleToAvoidancePoint)
            {
                tempValue += 20;
            }
        }

		return tempValue;
	}

    /// <summary>
    /// Priority is the target waypoint, then nemesis, then a point one unit ahead. That last point
    /// puts the target straight ahead, so the car keeps its heading.
    /// </summary>
    protected virtual Vector3 GetMoveTargetPoint()
    {
        if (targettingWaypoint != null)
        {
            return targettingWaypoint.position;
        }
        if (nemesis != null)
        {
            return nemesis.carTransform.position;
        }
        return carScript.carTransform.position + carScript.carTransform.forward;
    }
	
	private bool ShouldChangeToSimulating()
    {
		return false;
	}

	/// <summary>
	/// Each attempt fires with a 10% roll when nitro remains. The car must rank level with or
	/// behind the player, or pass a further 2% roll. Within about 6.3 units of the player (squared
	/// distance under 40), a click sound plays first.
	/// </summary>
	private void CheckUseNitro()
	{
		if (carScript.NitroNo > 0 && GameModel.PlayerCar != null)
		{
			//Check catchable player nitro

			if (Random.Range(0, 100) < 10)
			{
				if (carScript.currentRank >= GameModel.PlayerCar.currentRank || Random.Range(0, 100) < 2)
				{
					//catchable, use it
					if ((carScript.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 40)
					{
						SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, carScript.carTransform);
					}
					carScript.LaunchNitro();
				}
			}
		}
	}
    

    /// <summary>
    /// Only the learned skill that is the current skill and can be activated is scored. It is used
    /// only if its AIScore is above 0, together with the skill form that AIScore reports.
    /// </summary>
    private void CheckUseSkill()
    {
        int skillScore = 0;
		Skill useSkill = null;
		SkillForm bestSkillForm = SkillForm.Normal;
        for (int i = 0; i < carScript.LearnedSkill.Count; i++)
        {
            if (carScript.LearnedSkill[i] == carScript.CurrentSkill && carScript.LearnedSkill[i].CanBeActivated())
            {
                SkillForm skillForm = SkillForm.Normal;
                int score = carScript.LearnedSkill[i].AIScore(out skillForm);
                if (score > skillScore)
                {
                    skillScore = score;
					bestSkillForm = skillForm;
                    useSkill = carScript.LearnedSkill[i];
                }
            }
        }
        if (useSkill != null)
        {
			// IndexOf gives -1 when the chosen form is not in SkillFormList.
			carScript.indexSkillForm = carScript.SkillFormList.IndexOf(bestSkillForm);			
            carScript.UseSkill(useSkill);
            // Delays every living AI's next attempt by a second; the cast requires each of them to
            // use an AIController.
            for (int i = 0; i < GameModel.LivingAICars.Count; i++)
            {
                AIController aiController = ((AIController)GameModel.LivingAICars[i].carController);
                aiController.AddUseSkillCooldown(1f);
            }
            // Restarts the turn-check timer, so steering waits a full interval after a skill use.
            timeSinceLastTurnCheck = 0;
        }
		
        // Set after the loop, so any +1 this car gave itself is overwritten and it retries in 0.5
        // s.
        checkUseSkillCountdown = 0.5f;
    }

    public void AddUseSkillCooldown(float amount)
    {
        checkUseSkillCountdown += amount;
    }

    private void PerformSimulatingState(float deltaTime)
    {
        if (ShouldChangeToVisible() == true)
        {
            ActivateState(AISTATE.Visible);
        }
    }

    private bool ShouldChangeToVisible()
    {
        // Region distance is measured both ways round the loop. With 20 regions, the car in 2 and
        // the player in 18: |2 - 18| = 16, min(16, 4) = 4 < 5, so it becomes visible.
        int regionDifference = Mathf.Abs(currentCarRegionIndex - GameModel.PlayerCar.carController.currentCarRegionIndex);
        regionDifference = Mathf.Min(regionDifference, regionListCount - regionDifference);

        if (regionDifference < 5)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #region obstacle avoidance

    /// <summary>
    /// A forward ray of length max(speed / 2, 5) starts between the front wheels, half a wheel
    /// radius lower, when both wheel colliders exist. Otherwise it starts one unit ahead and 0.1
    /// up. A hit sets the avoid point half a car width out along the surface normal.
    /// </summary>
    private void CheckObstacleAvoidance()
    {
        Vector3 carDirection = carScript.carTransform.forward;
        Vector3 carPos = carScript.carTransform.position + carDirection + 0.1f*Vector3.up;
        if (carScript.rfWheelCollider != null && carScript.lfWheelCollider != null)
        {
            carPos = (carScript.rfWheelCollider.transform.position + carScript.lfWheelCollider.transform.position) / 2f;
            carPos.y -= carScript.rfWheelCollider.radius/2f;
        }
        Vector3[] result = DetectObstacle(carPos, carDirection, Mathf.Max(carScript.CurrentSpeed / 2, 5));

        if (result != null)
        {
            //left- right
            obstacleAvoidPoint = result[0] + (carScript.carWidth/2)*result[1];
            float ruleValue = LeftRightTest.AngleDir(carDirection, obstacleAvoidPoint - carPos,
                                                     Vector3.up);
            float turnRuleValue = 0;
            if (turningRightDurationRemain > 0)
            {
                turnRuleValue = 1;
            }
            else if (turningLeftDurationRemain > 0)
            {
                turnRuleValue = -1;
            }
            // The point is dropped when AngleDir equals +1 while turning right, -1 while turning
            // left, or 0 while not turning, so a running turn toward that side simply continues.
            if (ruleValue == turnRuleValue)
            {
                obstacleAvoidPoint = Vector3.zero;
            }

        }
        else
        {
            // Forward turned 90 degrees each way in the xz plane, keeping forward's y; the angled
            // rays aim 4 parts ahead, fanWidth parts sideways and slightly down.
            Vector3 fanCarDirection1 = new Vector3(carDirection.z, carDirection.y, -carDirection.x);
            Vector3 fanCarDirection2 = new Vector3(-carDirection.z, carDirection.y, carDirection.x);
            Vector3 fanCarDirection1M = 4 * carDirection + fanWidth * fanCarDirection1 - 0.5f * carScript.carTransform.up;
            Vector3 fanCarDirection2M = 4 * carDirection + fanWidth * fanCarDirection2 - 0.5f * carScript.carTransform.up;
            // Ray length is 5 * (carWidth - 0.5), e.g. 7.5 units for width 2.
            Vector3[] result1 = DetectObstacle(carPos, fanCarDirection1M, 5f * (carScript.carWidth - 0.5f));
            Vector3[] result2 = DetectObstacle(carPos, fanCarDirection2M, 5f * (carScript.carWidth - 0.5f));
            // Both sides blocked: no avoid point this check, but the fan widens so the next check
            // probes further sideways.
            if (result1 != null && result2 != null)
            {
                fanWidth += 1;
            }
            else
            {
                if (fanWidth > 1)
                {
                    fanWidth = 1;
                }
                if (result1 != null)
                {
                    // With one side hit, the avoid point goes a full car width out along that
                    // hit's normal, then faces the same turn-direction filter as the forward ray.
                    obstacleAvoidPoint = result1[0] + (carScript.carWidth) * result1[1];
                    float ruleValue = LeftRightTest.AngleDir(carDirection, obstacleAvoidPoint - carPos,
                                                             Vector3.up);
                    float turnRuleValue = 0;
                    if (turningRightDurationRemain > 0)
                    {
                        turnRuleValue = 1;
                    }
                    else if (turningLeftDurationRemain > 0)
                    {
                        turnRuleValue = -1;
                    }
                    if (ruleValue == turnRuleValue)
                    {
                        obstacleAvoidPoint = Vector3.zero;
                    }
                }
                else if (result2 != null)
                {
                    obstacleAvoidPoint = result2[0] + (carScript.carWidth) * result2[1];
                    float ruleValue = LeftRightTest.AngleDir(carDirection, obstacleAvoidPoint - carPos,
                                                             Vector3.up);
                    float turnRuleValue = 0;
                    if (turningRightDurationRemain > 0)
                    {
                        turnRuleValue = 1;
                    }
                    else if (turningLeftDurationRemain > 0)
                    {
                        turnRuleValue = -1;
                    }
                    if (ruleValue == turnRuleValue)
                    {
                        obstacleAvoidPoint = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the hit point and surface normal of the first obstacle-layer hit within distance, or
    /// null. The lines are drawn only in the editor view.
    /// </summary>
    private Vector3[] DetectObstacle(Vector3 carPos, Vector3 rayDirection, float distance)
    {
        Vector3[] result = null;
        Debug.DrawRay(carPos, rayDirection.normalized * distance, Color.white);
        RaycastHit hit;
        if (Physics.Raycast(carPos, rayDirection, out hit, distance, obstacleLayerMask))
        {
            Debug.DrawRay(hit.point, hit.normal * 5, Color.red);
            result = new Vector3[] { hit.point, hit.normal };
        }
        return result;
    }
    #endregion

#region state management

    private void ActivateState(AISTATE stateToActvate)
    {
        // The state is stored before its enter hook runs; both hooks have empty bodies.
        currentAIState = stateToActvate;
        switch (stateToActvate)
        {
            case AISTATE.Visible:
                ActivateVisibleState();
                break;
            case AISTATE.Simulating:
                ActivateSimulatingState();
                break;
        }
    }

    private void ActivateVisibleState()
    {
    }

    private void ActivateSimulatingState()
    {
    }
#endregion

    protected override void OnEnteredWaypoint(int enteredWaypointIndex)
    {
        base.OnEnteredWaypoint(enteredWaypointIndex);
        // Accepts a waypoint at or past the target index, or any waypoint once free registration
        // is on. Setting the timer to a full interval normally makes the next visible step run a
        // turn check.
        if (enteredWaypointIndex >= currentWaypointIndex  || hasFreeWaypointRegister)
        {
			wayPointUpdateRetrict = 2;
            UpdateTargetWaypoint(enteredWaypointIndex);
            timeSinceLastTurnCheck = TurnCheckInterval;
            if (hasFreeWaypointRegister)
            {
                hasFreeWaypointRegister = false;
            }
        }
		else
		{
			// After 2 lower-index entries in a row, the next waypoint entered is accepted whatever
			// its index.
			wayPointUpdateRetrict--;
			if (wayPointUpdateRetrict <= 0)
			{
				hasFreeWaypointRegister = true;
			}
		}
    }

    protected virtual void UpdateTargetWaypoint(int enteredWaypointIndex)
    {
        // Takes TrackManager's waypoint after the entered one and records its index.
        // DeadmatchAIController overrides this to chase cars.
        targettingWaypoint = TrackManager.GetNextWayPoint(enteredWaypointIndex);
        currentWaypointIndex = TrackManager.WayPointsList.IndexOf(targettingWaypoint);
    }
	
	
	public override void OnEnterBlockDetectionZone()
	{
		// A zero countdown makes the next visible step attempt skill and nitro use.
		checkUseSkillCountdown = 0;
	}
	
	public void OnBlockOpen()
    {
        // Retargets from the newest reached waypoint, so lastReachedWaypoints must not be empty
        // here.
        int lastReachedWaypoint = TrackManager.WayPointsList.IndexOf(lastReachedWaypoints[lastReachedWaypoints.Count-1]);
        UpdateTargetWaypoint(lastReachedWaypoint);
    }

    public override void OnGoingNearCyclone(Transform _cycloneTransform)
    {
        // Stores a copy of the position now; CheckTurn refreshes it from the transform on each
        // check.
        avoidancePoint = _cycloneTransform.position;
        isAvoidingCyclone = true;
        cycloneTransform = _cycloneTransform;
    }

    public override void OnExitCycloneZone()
    {
        avoidancePoint = Vector3.zero;
        isAvoidingCyclone = false;
        cycloneTransform = null;
    }

    public void OnResetCar()
    {
        // Retargets from the last reached waypoint and turns on free registration, so the next
        // waypoint entered counts even with a lower index. Any box target is dropped either way.
        if (lastReachedWaypoints.Count > 0)
        {
            int lastReachedWaypoint = TrackManager.WayPointsList.IndexOf(lastReachedWaypoints[lastReachedWaypoints.Count - 1]);
            UpdateTargetWaypoint(lastReachedWaypoint);
            hasFreeWaypointRegister = true;
        }
        targetingTurnPoint = Vector3.zero;
    }

    public override void OnHitModifierBox(Vector3 boxPos)
    {
        // The box target is cleared only when the hit box is within 1 unit of it, so hitting a
        // different box keeps the pursuit. The grant timer restarts in both cases.
        if ((boxPos - targetingTurnPoint).sqrMagnitude <= 1)
        {
            targetingTurnPoint = Vector3.zero;
        }
        timeSinceLastGainModifier = 0;
    }

    public override void OnGoingNearModifierBox(Vector3 boxPos)
    {
        targetingTurnPoint = boxPos;
    }

    public override void OnExitModifierBox()
    {
        targetingTurnPoint = Vector3.zero;
    }
}
