/*
 * Drives a vehicle with a robot model and a tank model; it works only in the in-game scene and
 * starts in tank form. Transform coroutines play an outgoing clip, swap the models, change the
 * main capsule height and apply or remove speed, friction and camera offsets on the shared car.
 * Each frame, _Update ties the run clip to speed and plays footsteps at fixed points of the run
 * loop. It also enables leg colliders only when a leg points forward, and blends to a landing clip
 * after a sustained rise ends. Robot form also supplies crash and engine-sound choices.
 */
using UnityEngine;
using System.Collections;

public class GB26Transform : BaseTransformer
{
	public Transform robotTransform;
	public Transform tankTransform;
	public Renderer[] robotRenderers;
	public Renderer[] tankRenderers;
	public CapsuleCollider mainCollider;
	/// <summary>
	/// Tank-form capsule height captured in Start; robot form uses half of it.
	/// </summary>
	private float origionalMainColliderLength;

	Animation robotAnimations;
	Animation tankAnimations;
	float modifiedMaxSpeed;
	bool isTransformed;
	
	public Transform robotLeftLeg;
	public Transform robotRightLeg;
	private Collider[] boxColliderLeftLeg;
	private Collider[] boxColliderRightLeg;
	public float robotLegOneRotation = 320.0f;
	public float robotLegTwoRotation = 30.0f;
	
	bool isJumping;
	float lastRunAnimationSpeed;
	
	/// <summary>
	/// Per-loop flags, so each footstep plays once per run cycle.
	/// </summary>
	bool isFirstFootstepSounded;
	bool isSecondFootstepSounded;

	float animationScale = 2;
	float multipliedFriction = 1;
	
	/// <summary>
	/// Count of consecutive airborne frames with upward vertical speed, kept by IsJumpingUpStop.
	/// </summary>
	int raiseVelocityFramesCount;
	
	string robot_to_tank = "robot_to_tank";
	string transform_to_tank = "transform_to_tank";
	string tank_to_robot = "tank_to_robot";
	string transform_to_robot  = "transform_to_robot";
	string robot_run = "run";
	string jump_start = "jump_start";
	string jump_end = "jump_end";
	
	void Awake()
	{
		robotAnimations = robotTransform.animation;
		tankAnimations = tankTransform.animation;
		
		robotAnimations[robot_to_tank].speed = animationScale;
		tankAnimations[transform_to_tank].speed = animationScale;
		tankAnimations[tank_to_robot].speed = animationScale;
		robotAnimations[transform_to_robot].speed = animationScale;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Outside the in-game scene no setup or initial tank transform happens, and _Update also
		// returns early.
		if (!GameManager.IsIngameScene())
			return;
		
		if (mainCollider != null)
		{
			origionalMainColliderLength = mainCollider.height;
		}

		// Starts the tank transform; the leg colliders are gathered just after, before the first
		// _Update uses them.
		TransformToTank();
		
		boxColliderLeftLeg = robotLeftLeg.GetComponentsInChildren<Collider>();
		boxColliderRightLeg = robotRightLeg.GetComponentsInChildren<Collider>();
	}
	
	protected override void _Update(float deltaTime)
	{
		if (!GameManager.IsIngameScene())
			return;
			
		if (carScript != null)
		{
			//set run animation speed which propotional to horizontal speed
			float normalizedHorizontalSpeed = 2 * this.carScript.HorizontalSpeed / (this.carScript.FinalMaxSpeed == 0 ? 2*this.carScript.HorizontalSpeed : this.carScript.FinalMaxSpeed);
			
			//stop sound and animation when rocket dash or stuck in air
			if (!carScript.IsCarGrounded())
			{
				// While airborne, the run clip stops if the car has no horizontal speed or was
				// rising on earlier frames; otherwise it keeps its current speed.
				if (normalizedHorizontalSpeed == 0 || raiseVelocityFramesCount >= 1) //encounter rough ground
				{
					robotAnimations [robot_run].speed = 0;
				}
				
				normalizedHorizontalSpeed = 0;
			}
			else
			{
				// Example: HorizontalSpeed 30 and FinalMaxSpeed 60 give 2*30/60 = 1.0.
				robotAnimations[robot_run].speed = normalizedHorizontalSpeed;

				//reset run animation once speed changes
				if (Mathf.Abs(lastRunAnimationSpeed - normalizedHorizontalSpeed) >= 0.1f)
				{
					lastRunAnimationSpeed = normalizedHorizontalSpeed;
					robotAnimations.CrossFade(robot_run);
				}
				
				// Footsteps play only for a grounded robot.
				if (carScript.currentCarForm == CarFormEnum.Robot)
				{
					CheckFootstepSound();
				}
			}
		}
		 
		UpdateLegTransformer();

		if (carScript.currentCarForm == CarFormEnum.Robot)
		{
			// In robot form, jump_end is blended in when a rise of at least 5 frames ends.
			if (IsJumpingUpStop())
				robotAnimations.CrossFade(jump_end, 0.1f);
		}
	}

	void CheckFootstepSound()
	{
		float firstTh = 0.13f;
		float secondTh = 0.62f;
		
		// normalizedTime % 1 is the phase within the current run loop; steps sound at phase 0.13
		// and 0.62.
		if (robotAnimations[robot_run].normalizedTime % 1 >= firstTh && !isFirstFootstepSounded)
		{
			isFirstFootstepSounded = true;
			SoundManager.PlayClipEnum(SoundClipEnum.footstep_robot,0,this.robotTransform);
		}
		
		if (robotAnimations[robot_run].normalizedTime % 1 >= secondTh && !isSecondFootstepSounded)
		{
			isSecondFootstepSounded = true;
			SoundManager.PlayClipEnum(SoundClipEnum.footstep_robot,0,this.robotTransform);
		}
		
		// A phase below 0.13 after the first step means the loop wrapped, so both flags reset;
		// e.g. phase 0.70 then 0.05 re-arms both steps.
		if (robotAnimations[robot_run].normalizedTime % 1 < firstTh && isFirstFootstepSounded)
		{
			isFirstFootstepSounded = false;
			isSecondFootstepSounded = false;
		}
	}

	private bool IsJumpingUpStop()
	{
		// Grounded frames return false and leave the counter as it is.
		if (carScript.IsCarGrounded())
			return false;
			
		if (carScript.VerticalSpeed > 0)
		{
			raiseVelocityFramesCount++;
		}
		else
		{
			// A rise shorter than 5 frames is discarded; e.g. 6 rising frames and then a
			// non-rising frame return true once and reset the count to 0.
			if (raiseVelocityFramesCount >= 5)
			{
				raiseVelocityFramesCount = 0;
				return true;
			}
			
			raiseVelocityFramesCount = 0;
		}
		
		return false;
	}

	public void UpdateLegTransformer()
	{
		Debug.DrawRay(carScript.transform.position, carScript.transform.forward * 10, Color.cyan);
		Debug.DrawRay(robotLeftLeg.position, robotLeftLeg.up * 5, Color.red);

		// Angle in degrees, 0 to 180, between the car's forward and each leg's up axis.
		float angleOne = Vector3.Angle(carScript.transform.forward, robotLeftLeg.up);
		float angleTwo = Vector3.Angle(carScript.transform.forward, robotRightLeg.up);
		
		if(robotLeftLeg != null)
		{
			// A leg's colliders are on only while it points within 30 degrees of forward.
			if (angleOne < 30)
			{
				foreach(Collider c in boxColliderLeftLeg) c.collider.enabled = true;
			}
			else
			{
				foreach(Collider c in boxColliderLeftLeg) c.collider.enabled = false;
			}
		}
		
		if(robotRightLeg != null)
		{
			if (angleTwo < 30)
			{
				foreach(Collider c in boxColliderRightLeg) c.collider.enabled = true;
			}
			else
			{
				foreach(Collider c in boxColliderRightLeg) c.collider.enabled = false;
			}
		}
	}
	
	public override void TransformToTank()
	{
		animationScale = 2;
		StartCoroutine(IETransformToTank());
	}

	IEnumerator IETransformToTank()
	{
		if (carScript != null)
		{
			// The countdown covers both clips at scale.
			carScript.transformFinishCountdown = (robotAnimations.GetClip(robot_to_tank).length +
			                                      tankAnimations.GetClip(transform_to_tank).length) / animationScale;
			
			carScript.KnockUp(1000);
			carScript.UpdateEngineSound(carScript.transformFinishCountdown);
		}
		
		SoundManager.PlayClipEnum(SoundClipEnum.transform_robot_to_tank,0,this.robotTransform);
		
		robotAnimations.Play(robot_to_tank);
		
		yield return new WaitForSeconds(robotAnimations.GetClip(robot_to_tank).length / animationScale);
	
		// Unlike the robot transform, both models swap in the same frame, with no end-of-frame
		// wait.
		tankTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in tankRenderers)
			singleRenderer.enabled = true;
				
		robotTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in robotRenderers)
			singleRenderer.enabled = false;

		if (mainCollider != null)
		{
			// Restores the full capsule height captured in Start.
			mainCollider.height = origionalMainColliderLength;
		}
		
		tankAnimations.Play(transform_to_tank);
		
		if (carScript != null)
		{
			this.carScript.SetWheelPresentations();
			
			// Dividing by the stored factor undoes the robot transform's ×1000; on the first call
			// the factor is 1.
			carScript.MultiplySidewayFrictions(1f/multipliedFriction);
			multipliedFriction = 1;
			
			carScript.ModifierMaxSpeed -= modifiedMaxSpeed;
			modifiedMaxSpeed = 0;

			// The camera is pulled back only once a robot transform has set isTransformed and
			// added the offsets.
			if (isTransformed && GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
			{
				CameraControl.SmoothFollowScript.distance -= 2;
				CameraControl.SmoothFollowScript.height -= 2;
				CameraControl.SmoothFollowScript.absoluteHeight -= 1;
			}
		}
	}
	
	public override void TransformToRobot()
	{
		animationScale = 2;
		StartCoroutine(IETransformToRobot());
	}

	IEnumerator IETransformToRobot()
	{
		if (carScript != null)
		{
			carScript.transformFinishCountdown = (robotAnimations.GetClip(transform_to_robot).length +
			                                      tankAnimations.GetClip(tank_to_robot).length) / animationScale;
			
			// Speed bonus stored so the tank transform subtracts the same amount.
			carScript.ModifierMaxSpeed += 10;
			modifiedMaxSpeed = 10;
			
			carScript.UpdateEngineSound(carScript.transformFinishCountdown);
		}
		
		SoundManager.PlayClipEnum(SoundClipEnum.transform_tank_to_robot,0,this.tankTransform);
		
		tankAnimations.Play(tank_to_robot);
		
		yield return new WaitForSeconds(tankAnimations.GetClip(tank_to_robot).length / animationScale);
		robotTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in robotRenderers)
			singleRenderer.enabled = true;

		// Both models are active for this one frame, so the swap shows no empty frame.
		yield return new WaitForEndOfFrame();
		
		tankTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in tankRenderers)
			singleRenderer.enabled = false;

		if (mainCollider != null)
		{
			// Robot form halves the capsule, e.g. a height of 4 becomes 2.
			mainCollider.height = origionalMainColliderLength / 2;
		}
		
		robotAnimations.Play(transform_to_robot);
		robotAnimations.CrossFadeQueued(robot_run);

		if (GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
		{
			CameraControl.SmoothFollowScript.distance += 2;
			CameraControl.SmoothFollowScript.height += 2;
			CameraControl.SmoothFollowScript.absoluteHeight += 1;
		}
		
		isTransformed = true;
		
		// Friction is raised only at the end, after the swap and the camera change.
		carScript.MultiplySidewayFrictions(1000);
		multipliedFriction = 1000;
	}
	
	public override void OnReset()
	{
		if (carScript.currentCarForm == CarFormEnum.Robot)
		{
			// On reset, robot form blends to jump_end over 0.02 s.
			robotAnimations.CrossFade(jump_end,0.02f);
		}
	}

	public override bool isRendering()
	{
		// Visibility comes from the first renderer of whichever form is current.
		if (carScript.currentCarForm == CarFormEnum.Robot)
			return robotRenderers[0].isVisible;
		
		return tankRenderers[0].isVisible;
	}
	
	public override bool ShouldUseTransformerCrashSound()
	{
		// Robot form uses this script's crash sound, a footstep clip played at the given volume.
		return carScript.currentCarForm == CarFormEnum.Robot;
	}
	
	public override void PlayCarCrashSound(float volume)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.footstep_robot,0,robotTransform,volume);
	}
	
	public override bool HasEngineSound()
	{
		// Engine sound is reported for robot form, but the clip returned is nosound.
		return carScript.currentCarForm == CarFormEnum.Robot;
	}
				
	public override SoundClipEnum EngineSound()
	{
		return SoundClipEnum.nosound;
	}
}
