/*
 * Drives one car either from player input or, after StartAuto, by a steering routine. In manual
 * mode each fixed step reads the arrow keys, touch movement from InputManager or the
 * accelerometer, and calls the car's turn and move methods. In auto mode PerformAutoState runs
 * CheckTurn and CheckBrake at a speed-dependent interval. CheckTurn raycasts for obstacles or uses
 * the cyclone position, scores keeping straight, turning left and turning right, and lets
 * Utility.RandomedAction pick one; the pick sets a turn duration that later steps spend down. The
 * current waypoint advances in _OnTriggerEnter, and obstacleAvoidPoint, avoidancePoint and
 * targetDirection are shared between these steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerController : Controller
{
	private float turnCheckInterval = 0.2f;
	/// <summary>
	/// The base 0.2 s shrinks with speed above 25 and with rank. At speed 50 and rank 3 it is 0.2/2
	/// - 0.03 = 0.07 s; below speed 25 the divisor stays 1.
	/// </summary>
	private float TurnCheckInterval {
		get {
			return turnCheckInterval / Mathf.Max(1f, carScript.CurrentSpeed / 25f) 
					- 0.01f * carScript.currentRank;
		}
	}
	private Transform targettingWaypoint;
	private int currentWaypointIndex;
	private float timeSinceLastTurnCheck;
	private float turningLeftDurationRemain;
	private float turningRightDurationRemain;
	private Vector3 targetDirection;
	private Vector3 obstacleAvoidPoint;
	private Vector3 targetingTurnPoint;
	/// <summary>
	/// Sideways spread of the two angled probe rays in CheckObstacleAvoidance. It grows by one
	/// while both rays hit and returns to 1 otherwise.
	/// </summary>
	private float fanWidth = 1f;
	private Vector3 forwardVectorBeforeTurn;
	private DateTime lastCheckTime;
	private float	handlingValue;
	private Vector3 avoidancePoint;
	private Transform cycloneTransform;
	private bool isAvoidingCyclone;
	private float accelerometerSensitivity = 0.05f;
	private float accelerometerSensitivityMax = 1f;
	
	private int obstacleLayerMask;
	
	 protected override void _Start() 
	{
		// Handling comes from a table indexed by car number minus one and by upgrade. It divides
		// the auto-turn duration in CheckTurn, so higher handling gives shorter turns.
		handlingValue = Common.HandlingCars [carScript.carNumber - 1] [carScript.carUpgrade];
		// The obstacle raycasts test only layer 10.
		obstacleLayerMask = 1 << 10;
		
		targettingWaypoint = TrackManager.WayPointsList[0];
		
		// Only the locally owned car outside race test announces its name. The master client sends
		// it to clients, while a non-master client first sets the tank type and then sends it to
		// the server.
		if (carScript.networkNumber == GameManager.NetworkNumber && !GameManager.IsInRaceTest) {
			carScript.carName = GameManager.ProfileID;
			
			if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
			{
				NetworkControllerManager.SendNameServerToClient(carScript.carName, carScript._networkView.viewID, false, GameManager.MedalCount);
			}
			else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom)
			{
				carScript.carType = Common.GetTankName(carScript.carNumber, carScript.carUpgrade);
				NetworkControllerManager.SendNameClientToServer(carScript.carName);
			}
		}
	}
	
	 protected override void _FixedUpdate(float deltaTime) 
	{
		if (isAutoDrive) {
			PerformAutoState (deltaTime);
		}
		else
		{
			// No input is read while the car has lost control.
			if (!carScript.IsLostControl())
			{
				bool isBackward = GetBackwardInput();
				float leftRightInput = 0f;
				float leftRightAccelationInput = 0f;
				bool IsClickBothLeftRightFlag = false;
				
				// On mobile, control type 1 steers by tilt: the sign of the accelerometer value
				// becomes a full left or right input, and the value itself is also passed to the
				// turn call. Other control types and other platforms use the digital input.
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
					|| Application.platform == RuntimePlatform.WP8Player) {
					
					if(InputManager.ControlType == 1)
					{
						leftRightAccelationInput = GetLeftRightAccelation();
						
						if(leftRightAccelationInput > 0)
						{
							leftRightInput = 1;
						}
						else if(leftRightAccelationInput < 0)
						{
							leftRightInput = -1;
						}
					}
					else
					{
						leftRightInput = GetLeftRightInput();
						
						IsClickBothLeftRightFlag = IsClickBothLeftRight();
					}
				} else {
					leftRightInput = GetLeftRightInput();
					
					IsClickBothLeftRightFlag = IsClickBothLeftRight();
				}
				
				// Pressing both directions brakes with control type 0. With type 2 it fires the
				// first learned skill when the player car has enough mana for it.
				if(IsClickBothLeftRightFlag)
				{
					if(InputManager.ControlType == 0)
					{	
						carScript.IsBrake = true;
					}
					else if(InputManager.ControlType == 2 
							&& GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.LearnedSkill[0].ManaCost)
					{	
						GamePresentation.staticScript.UseSkill();
					}
				}
				
				// Steering is mirrored while reversing.
				if (isBackward) {
					leftRightInput *= -1;
				}
				
				// ReserveControl swaps which side each input turns, and the Dpad flags follow the
				// side actually turned. Right turns pass the raw tilt value; left turns pass 1
				// only for tilt below -0.5 and 0 otherwise.
				if (leftRightInput >= 1)
				{
					if(!carScript.ReserveControl)
					{
						IsHoldingTurnLeft = false;
						IsHoldingTurnRight = true;
						GamePresentation.IsDrawingDpadRight = true;
						GamePresentation.IsDrawingDpadLeft = false;
						
						carScript.TurnRight (leftRightAccelationInput);
					}
					else
					{
						IsHoldingTurnLeft = true;
						IsHoldingTurnRight = false;
						GamePresentation.IsDrawingDpadRight = false;
						GamePresentation.IsDrawingDpadLeft = true;
						
						carScript.TurnLeft (leftRightAccelationInput);
					}
				} else if (leftRightInput <= -1) {
					if(!carScript.ReserveControl)
					{
						IsHoldingTurnLeft = true;
						IsHoldingTurnRight = false;
						if(leftRightAccelationInput < -0.5f)
						{
							GamePresentation.IsDrawingDpadRight = false;
							GamePresentation.IsDrawingDpadLeft = true;
							carScript.TurnLeft (1);
						}
						else
						{
							GamePresentation.IsDrawingDpadRight = false;
							GamePresentation.IsDrawingDpadLeft = true;
							carScript.TurnLeft (0);
						}
					}
					else
					{
						IsHoldingTurnLeft = false;
						IsHoldingTurnRight = true;
						if(leftRightAccelationInput < -0.5f)
						{
							GamePresentation.IsDrawingDpadRight = true;
							GamePresentation.IsDrawingDpadLeft = false;
							carScript.TurnRight (1);
						}
						else
						{
							GamePresentation.IsDrawingDpadRight = true;
							GamePresentation.IsDrawingDpadLeft = false;
							carScript.TurnRight (0);
						}
					}
				} else {
					// No steering input clears both held flags and both Dpad highlights.
					GamePresentation.IsDrawingDpadRight = false;
					GamePresentation.IsDrawingDpadLeft = false;
					IsHoldingTurnLeft = false;
					IsHoldingTurnRight = false;
				}
				
				// The car always drives, forward unless the down arrow is held.
				if (isBackward) {
					carScript.MoveBack ();
				} else {
					carScript.MoveForward ();
				}
			}
		}
	}
	
	/// <summary>
	/// Returns 0 on platforms other than the three mobile ones.
	/// </summary>
	private float GetLeftRightAccelation()
	{
		float result = 0;
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.WP8Player)
			{
				Vector3 accelValue = Input.acceleration;
				
				float xAccelAbsValue = Mathf.Abs (accelValue.x);
				
				// Tilt above 1 counts as a full turn to that side, below 0.05 as none; in between the raw
				// x value is passed on.
				if (xAccelAbsValue > accelerometerSensitivityMax)
				{
					result = Mathf.Sign(accelValue.x);
				} 
				else if (xAccelAbsValue > accelerometerSensitivity)
				{
					result = accelValue.x;
				} 
				else
				{
					result = 0;
				}
			} 
		return result;
	}
	
	/// <summary>
	/// Keyboard platforms sum the arrows, so holding both gives 0. The remaining platforms take the
	/// sign of InputManager.XMovement, giving -1, 0 or 1.
	/// </summary>
	private float GetLeftRightInput()
	{
		int result = 0;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
		  || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer
		  || Application.platform == RuntimePlatform.OSXEditor) 
		{
			if (Input.GetKey (KeyCode.LeftArrow)) 
			{
				result--;
			}
			if (Input.GetKey (KeyCode.RightArrow))
			{
				result++;	
			}
		} 
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			float axisValue = Input.GetAxis("Horizontal");
			
			if (axisValue > 0)
			{
				result += 1;	
			}
			else if (axisValue < 0)
			{
				result -= 1;
			}
		}
		else 
		{
			if (InputManager.XMovement > 0) {
				result = 1;
			} else if (InputManager.XMovement < 0) {
				result = -1;
			} else {
				result = 0;
			}
		}	
		return result;
	}
	
	/// <summary>
	/// True only when both arrow keys are held on the keyboard platforms of the first list;
	/// everywhere else it returns false.
	/// </summary>
	private bool IsClickBothLeftRight()
	{
		bool result = false;
		bool leftFlag = false;
		bool rightFlag = false;
		
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
		  || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer
		  || Application.platform == RuntimePlatform.OSXEditor) 
		{
			if (Input.GetKey (KeyCode.LeftArrow)) 
			{
				leftFlag = true;
			}
			if (Input.GetKey (KeyCode.RightArrow))
			{
				rightFlag = true;	
			}
		} 
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			float axisValue = Input.GetAxis("Horizontal");
			
			if (axisValue > 0)
			{
				rightFlag = true;	
			}
			else if (axisValue < 0)
			{
				leftFlag = true;
			}
		}
		
		if(leftFlag && rightFlag)
		{
			result	= true;
		}
		
		return result;
	}
	
	private bool GetBackwardInput()
	{
		if (Input.GetKey (KeyCode.DownArrow))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The timer fills to TurnCheckInterval, then one turn-and-brake check runs and the interval is
	/// taken back off. While a turn is running only a fifth is removed, so checks repeat sooner:
	/// with a 0.2 s interval the next check comes about 0.04 s later. The interval is re-read on
	/// each use, so it follows the current speed and rank.
	/// </summary>
	private void PerformAutoState(float deltaTime)
	{
		// Leave enough interval for all cars to turn 
		if (timeSinceLastTurnCheck < TurnCheckInterval) {
			timeSinceLastTurnCheck += deltaTime;
		}
		
		if (timeSinceLastTurnCheck >= TurnCheckInterval) {
			
			CheckTurn (deltaTime);
			
			CheckBrake();
			
			if(turningLeftDurationRemain + turningRightDurationRemain > 0)
			{
				timeSinceLastTurnCheck -= TurnCheckInterval / 5f;
			}
			else
			{
				timeSinceLastTurnCheck -= TurnCheckInterval;
			}
		}
		
		// A running left turn is spent down by deltaTime. It is cancelled when keeping straight
		// scores at least TURNING_TEMP and this car's rank value is greater than the player car's.
		if (turningLeftDurationRemain > 0f) {
			turningLeftDurationRemain -= deltaTime;
			
			if(DontTurnTemptingValue() >= TURNING_TEMP && carScript.currentRank > GameModel.PlayerCar.currentRank)
			{
				turningLeftDurationRemain = 0;
			}
			
			// Steering stops once forward is within 1 degree of targetDirection. Offline the car
			// turns directly. Online, only a non-master client that owns this car sends the turn
			// over the network, and other peers do nothing here.
			if(Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1)
			{
				if(!NetworkControllerManager.HaveConnected())
				{
					carScript.TurnLeft (1);
				}
				else if(PhotonNetwork.isNonMasterClientInRoom && carScript.networkNumber == GameManager.NetworkNumber)
				{
					NetworkControllerManager.Turn(-1);
				}
			} 
		}
		
		// Same handling as the left turn above, with the opposite direction.
		if (turningRightDurationRemain > 0f) {
			turningRightDurationRemain -= deltaTime;
			
			if(DontTurnTemptingValue() >= TURNING_TEMP && carScript.currentRank > GameModel.PlayerCar.currentRank)
			{
				turningRightDurationRemain = 0;
			}
			
			if(Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1)
			{
				if(!NetworkControllerManager.HaveConnected())
				{
					carScript.TurnRight (1);
				}
				else if(PhotonNetwork.isNonMasterClientInRoom && carScript.networkNumber == GameManager.NetworkNumber)
				{
					NetworkControllerManager.Turn(1);
				}
			} 
		}
	}
	
	/// <summary>
	/// Aims at the obstacle avoidance point if one is set, else the turn point, else the waypoint,
	/// flattened to the horizontal plane. Beyond 60 degrees the car brakes for half a check
	/// interval, and the angle is passed to Brake.
	/// </summary>
	private void CheckBrake()
	{
		targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		
		if (obstacleAvoidPoint != Vector3.zero) {
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		} else if (targetingTurnPoint != Vector3.zero) {
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
		}
		targetDirection.y = 0;
		Vector3 carHorizontalForward = carScript.carTransform.forward - carScript.carTransform.forward.y * Vector3.up;
		float angleToWaypoint = Vector3.Angle(carHorizontalForward, targetDirection);

		if (angleToWaypoint > 60f && !carScript.IsLostControl())
		{
			carScript.Brake(TurnCheckInterval / 2f, angleToWaypoint);
		}
	}
	
	private void CheckTurn(float deltaTime)
	{
		// Near a cyclone, its current position replaces the raycast check as the point to avoid.
		if (isAvoidingCyclone) {
			avoidancePoint = cycloneTransform.position;
		}
		else {
			CheckObstacleAvoidance();
		}
		int dontTurnTempting = DontTurnTemptingValue();
		int turnLeftTempting = 0;
		int turnRightTempting = 0;
		
		// While control is lost both turn scores stay 0, so only keeping straight has weight.
		if(!carScript.IsLostControl())
		{
			turnLeftTempting = TurnLeftTemptingValue();
			turnRightTempting = TurnRightTemptingValue();
		}
		
		// The list order fixes the meaning of the returned index: 0 keeps straight, 1 turns left,
		// 2 turns right.
		List<int> arrayList = new List<int> ();
		arrayList.Add (dontTurnTempting);
		arrayList.Add (turnLeftTempting);
		arrayList.Add (turnRightTempting);

		int randomed = Utility.RandomedAction(arrayList);
		
		switch (randomed)
		{
			case 1: // Turn left
				forwardVectorBeforeTurn = carScript.carTransform.forward;
				lastCheckTime = DateTime.Now;
				// Turn time is the rest of the interval, at least one step, scaled by 30/handling.
				// An interval of 0.2, a step of 0.02 and handling 60 give 0.18*30/60 = 0.09 s.
				turningLeftDurationRemain = Mathf.Max(TurnCheckInterval - deltaTime, deltaTime) * 30f / handlingValue;
				break;
			case 2: // Turn right
				forwardVectorBeforeTurn = carScript.carTransform.forward;
				lastCheckTime = DateTime.Now;
				turningRightDurationRemain = Mathf.Max(TurnCheckInterval - deltaTime, deltaTime) * 30f / handlingValue;
				break;
		}
		// Cleared after every check, so the next check starts from a fresh raycast.
		obstacleAvoidPoint = Vector3.zero;
	}
	
	/// <summary>
	/// Score threshold at which a running turn may be cancelled in PerformAutoState.
	/// </summary>
	const int TURNING_TEMP = 10;
	
	/// <summary>
	/// Scores keeping straight and also rewrites the shared targetDirection, with the same point
	/// priority as CheckBrake. A point to avoid within 10 degrees ahead costs 45. Within 10 degrees
	/// of the target the score is half the distance, e.g. 30 gives 15. Otherwise it is (int)(45 -
	/// angle)/20, so 25 degrees gives 1 and 90 degrees gives -2, since integer division truncates
	/// toward zero.
	/// </summary>
	private int DontTurnTemptingValue()
	{
		int result = 0;
		targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		
		if (obstacleAvoidPoint != Vector3.zero) {
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		} else if (targetingTurnPoint != Vector3.zero) {
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
		}
		
		float angleToWaypoint = Vector3.Angle (targetDirection, carScript.carTransform.forward);
		
		if (avoidancePoint != Vector3.zero) {
			float angleToAvoidance = Vector3.Angle (avoidancePoint
					- carScript.carTransform.position, carScript.carTransform.forward);
			if (angleToAvoidance < 10f) {
				result -= 45;
			}
		}
		if (angleToWaypoint < 10f) {
			result += (int) (targetDirection.magnitude / 2f);
		} else {
			result += (int) (45f - angleToWaypoint) / 20;
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns 20 when rotating forward 5 degrees to the left about the vertical axis would bring
	/// it closer to the waypoint, else 0. Avoidance points are not considered.
	/// </summary>
	private int TurnLeftTemptingValue()
	{
		Vector3 directionToWaypoint = targettingWaypoint.position - carScript.carTransform.position;
		Vector3 directionAfterTurn = Quaternion.Euler(0, -5, 0) * carScript.carTransform.forward;
		
		float angleAfterTurnToWaypoint = Vector3.Angle (directionToWaypoint, directionAfterTurn);
		float angleCurrentDirectionToWaypoint = Vector3.Angle (directionToWaypoint, carScript.carTransform.forward);
		
		if (angleAfterTurnToWaypoint < angleCurrentDirectionToWaypoint) {
			return 20;
		}
		return 0;
	}
	
	/// <summary>
	/// Same test as TurnLeftTemptingValue, with the rotation going the other way.
	/// </summary>
	private int TurnRightTemptingValue()
	{
		Vector3 directionToWaypoint = targettingWaypoint.position - carScript.carTransform.position;
		Vector3 directionAfterTurn = Quaternion.Euler(0, 5, 0) * carScript.carTransform.forward;
		
		float angleAfterTurnToWaypoint = Vector3.Angle (directionToWaypoint, directionAfterTurn);
		float angleCurrentDirectionToWaypoint = Vector3.Angle (directionToWaypoint, carScript.carTransform.forward);
		
		if (angleAfterTurnToWaypoint < angleCurrentDirectionToWaypoint) {
			return 20;
		}
		return 0;
	}
	
	public override void _OnTriggerEnter(Collider hit)
	{
		base._OnTriggerEnter(hit);
		
		// Entering the trigger of the current waypoint advances to the next one. The index is
		// looked up again from the list, and StartAuto resumes from it.
		if (hit.transform == targettingWaypoint) {
			targettingWaypoint = TrackManager.GetNextWayPoint(currentWaypointIndex);
			currentWaypointIndex = TrackManager.WayPointsList.IndexOf(targettingWaypoint);
		}
	}
	
	/// <summary>
	/// Avoidance starts at the cyclone's position. CheckTurn keeps refreshing it from the transform
	/// until OnExitCycloneZone clears all three fields.
	/// </summary>
	public override void OnGoingNearCyclone(Transform _cycloneTransform)
	{	
		avoidancePoint = _cycloneTransform.position;
		isAvoidingCyclone = true;
		this.cycloneTransform = _cycloneTransform;
	}
	
	public override void OnExitCycloneZone()
	{
		avoidancePoint = Vector3.zero;
		isAvoidingCyclone = false;
		cycloneTransform = null;
	}
	
	/// <summary>
	/// Switches to auto drive, aiming at the waypoint at the last recorded index, which
	/// _OnTriggerEnter keeps current.
	/// </summary>
	public void StartAuto()
	{
		targettingWaypoint = TrackManager.WayPointsList[currentWaypointIndex];
		isAutoDrive = true;
	}
	
	private void CheckObstacleAvoidance()
	{
		Vector3 carForward = carScript.carTransform.forward;
		// Rays start one unit ahead and slightly raised. When both front wheel colliders exist,
		// they start midway between the wheels and half a wheel radius lower.
		Vector3 carPos = carScript.carTransform.position + carForward + 0.1f* Vector3.up;
		
		if(carScript.rfWheelCollider != null && carScript.lfWheelCollider != null)
		{
			carPos = (carScript.rfWheelCollider.transform.position 
					+ carScript.lfWheelCollider.transform.position) / 2f;
			carPos.y -= carScript.rfWheelCollider.radius /2f;
		}
		
		// The straight ray reaches half the current speed, but at least 5 units.
		Vector3[] pointAndNormal = DetectObstacle(
			carPos,
			carForward, 
			Mathf.Max(carScript.CurrentSpeed / 2f, 5));
				
		// The point to steer for lies half a car width out from the hit along the surface normal.
		// It is dropped when LeftRightTest.AngleDir places it on the same side as the turn in
		// progress: 1 for right, -1 for left, 0 when not turning.
		if (pointAndNormal != null) {
			obstacleAvoidPoint = pointAndNormal[0] + (carScript.carWidth / 2f) * pointAndNormal[1];
			
			float sideOfObstacle = LeftRightTest.AngleDir(carForward, 
								obstacleAvoidPoint - carPos, Vector3.up);
			float currentTurn = 0;
			if(turningRightDurationRemain > 0)
			{
				currentTurn = 1;
			}
			else if(turningLeftDurationRemain > 0)
			{
				currentTurn = -1;
			}
			
			if(sideOfObstacle == currentTurn)
			{
				obstacleAvoidPoint = Vector3.zero;
			}
		} else {
			// With nothing straight ahead, two angled rays are cast, each four forward units plus
			// fanWidth units along one of the two horizontal perpendiculars. Their length is
			// 5*(carWidth - 0.5), e.g. 7.5 for a width of 2.
			Vector3 leftDirection = new Vector3(carForward.z, carForward.y, -carForward.x);
			Vector3 rightDirection = new Vector3(-carForward.z, carForward.y, carForward.x);
			
			Vector3 newVector = 4 * carForward + fanWidth * leftDirection;
			
			Vector3 newVector2 = 4 * carForward + fanWidth * rightDirection;
			
			Vector3[] pointNormal1 = DetectObstacle(carPos, newVector, 
					5f * (carScript.carWidth - 0.5f));
			Vector3[] pointNormal2 = DetectObstacle(carPos, newVector2, 
					5f * (carScript.carWidth - 0.5f));
			
			// When both rays hit, the fan widens for the next check; otherwise the width resets. A
			// single hit is handled like the straight case, except that the point lies a full car
			// width out along the normal.
			if(pointNormal1 != null && pointNormal2 != null)
			{
				fanWidth++;
			}
			else
			{
				if (fanWidth > 1f) {
					fanWidth = 1f;
				}
				
				if (pointNormal1 != null) {
					obstacleAvoidPoint = pointNormal1[0] + carScript.carWidth * pointNormal1[1];
					
					float sideOfObstacle = LeftRightTest.AngleDir(carForward, 
										obstacleAvoidPoint - carPos, Vector3.up);
					float currentTurn = 0;
					if(turningRightDurationRemain > 0)
					{
						currentTurn = 1;
					}
					else if(turningLeftDurationRemain > 0)
					{
						currentTurn = -1;
					}
					
					if(sideOfObstacle == currentTurn)
					{
						obstacleAvoidPoint = Vector3.zero;
					}
					
				} else if (pointNormal2 != null) {
					obstacleAvoidPoint = pointNormal2[0] + carScript.carWidth * pointNormal2[1];
					
					float sideOfObstacle = LeftRightTest.AngleDir(carForward, 
										obstacleAvoidPoint - carPos, Vector3.up);
					float currentTurn = 0;
					if(turningRightDurationRemain > 0)
					{
						currentTurn = 1;
					}
					else if(turningLeftDurationRemain > 0)
					{
						currentTurn = -1;
					}
					
					if(sideOfObstacle == currentTurn)
					{
						obstacleAvoidPoint = Vector3.zero;
					}
				}
			}
		}
	}	
	
	/// <summary>
	/// A null result means nothing on the obstacle layer within distance.
	/// </summary>
	private Vector3[] DetectObstacle(Vector3 carPos, Vector3 rayDirection, float distance)
	{
		// if obstacle, return the hit point and the surface normal there
		Vector3[] returnVector = null;
		RaycastHit hit;
		bool result = Physics.Raycast(carPos, rayDirection, out hit, distance, obstacleLayerMask);
		
		if (result) {
			returnVector = new Vector3[] { hit.point, hit.normal };
		}
		
		return returnVector;
	}
}
