/*
 * Drives a vehicle with separate robot and tank models, starting in tank form. Each transform
 * coroutine plays an outgoing clip on the current model, shows the other model, hides the old one
 * a frame later and plays the incoming clip. It then adds or removes speed, sideways friction and
 * camera offsets on the shared car. Each frame, _Update ties the robot run clip's speed to the
 * car's horizontal speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AT11Transformer : BaseTransformer
{
	public Transform robotTransform;
	public Transform tankTransform;
	public Renderer[] robotRenderers;
	public Renderer[] tankRenderers;
	Animation robotAnimations;
	Animation tankAnimations;
	float modifiedMaxSpeed;
	bool isTransformed;
	float lastRunAnimationSpeed;
	
	string robot_to_tank = "robot_to_tank";
	string transform_to_tank = "transform_to_tank";
	string tank_to_robot = "tank_to_robot";
	string transform_to_robot = "transform_to_robot";
	string robot_run = "run";

	/// <summary>
	/// Divisor for clip lengths in waits and countdowns; Awake sets the four transform clips to
	/// play at this speed.
	/// </summary>
	float animationScale = 2;
	
	/// <summary>
	/// Sideways-friction factor this script has applied, so the tank transform can divide it back
	/// out.
	/// </summary>
	float multipliedFriction = 1;
	
	void Awake()
	{ 
		robotAnimations = robotTransform.animation;
		tankAnimations = tankTransform.animation;
		
		robotAnimations[robot_to_tank].speed = animationScale;
		robotAnimations[transform_to_robot].speed = animationScale;
		
		tankAnimations[tank_to_robot].speed = animationScale;
		tankAnimations[transform_to_tank].speed = animationScale;
	}
	
	void Start()
	{
		// The car enters tank form at start; isTransformed is still false, so camera offsets are
		// left alone.
		TransformToTank();
	}
	
	protected override void _Update(float deltaTime)
	{
		if (carScript != null)
		{
			//set run animation speed which propotional to horizontal speed
			float normalizedHorizontalSpeed = 1.5f * this.carScript.HorizontalSpeed / (this.carScript.FinalMaxSpeed == 0 ? 1.5f*this.carScript.HorizontalSpeed : this.carScript.FinalMaxSpeed);
			
			//stop sound and animation when rocket dash or stuck in air
			if (!carScript.IsCarGrounded())
			{
				// An airborne car freezes the run clip.
				normalizedHorizontalSpeed = 0;
			}

			robotAnimations[robot_run].speed = normalizedHorizontalSpeed;

			//reset run animation once speed changes
			if (Mathf.Abs(lastRunAnimationSpeed - normalizedHorizontalSpeed) >= 0.1f)
			{
				// CrossFade runs only when the speed moves by 0.1 or more, e.g. 0.95 to 1.0 does
				// not restart the blend but 0.95 to 1.1 does.
				lastRunAnimationSpeed = normalizedHorizontalSpeed;
				robotAnimations.CrossFade(robot_run);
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
			// The countdown covers both clips at scale, e.g. 1.0 s plus 0.8 s at 2 gives 0.9 s.
			carScript.transformFinishCountdown = (robotAnimations.GetClip(robot_to_tank).length +
			                                      tankAnimations.GetClip(transform_to_tank).length) / animationScale;
		}

		robotAnimations.Play(robot_to_tank);
		
		yield return new WaitForSeconds(robotAnimations.GetClip(robot_to_tank).length / animationScale);
		tankTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in tankRenderers)
			singleRenderer.enabled = true;

		yield return new WaitForEndOfFrame();
		
		robotTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in robotRenderers)
			singleRenderer.enabled = false;

		tankAnimations.Play(transform_to_tank);
		
		if (carScript != null)
		{
			this.carScript.SetWheelPresentations();
			// Dividing by the stored factor undoes the robot transform's ×1000; on the first call
			// the factor is 1, so friction is unchanged.
			carScript.MultiplySidewayFrictions(1f/multipliedFriction);
			multipliedFriction = 1;
			
			carScript.ModifierMaxSpeed -= modifiedMaxSpeed;
			modifiedMaxSpeed = 0;
			
			// The camera is pulled back only once a robot transform has set isTransformed and
			// added the offsets.
			if (isTransformed && GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
			{
				CameraControl.SmoothFollowScript.distance -= 1;
				CameraControl.SmoothFollowScript.height -= 1;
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
		}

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

		robotAnimations.Play(transform_to_robot);
		robotAnimations.CrossFadeQueued(robot_run);

		if (GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
		{
			CameraControl.SmoothFollowScript.distance += 1;
			CameraControl.SmoothFollowScript.height += 1;
			CameraControl.SmoothFollowScript.absoluteHeight += 1;
		}
		
		isTransformed = true;
		
		// Friction is raised only at the end, after the swap and the camera change.
		carScript.MultiplySidewayFrictions(1000);
		multipliedFriction = 1000;
	}
	
	public override bool isRendering() 
	{ 
		return robotRenderers[0].isVisible;
	}
}
