/*
 * Switches a car between robot and tank models with two coroutines. Each coroutine plays the
 * outgoing model's transform clip and waits out its sped-up length. It then shows the incoming
 * model, hides the outgoing one a frame later, and plays the incoming clip. Robot form adds 10 to
 * max speed, multiplies sideways friction by 1000 and raises the player camera by 1; tank form
 * undoes these. Start begins in tank form, and _Update drives the robot run clip from the car's
 * speed.
 */
using UnityEngine;
using System.Collections;

public class LZ25Transformer : BaseTransformer
{
	private string robot_to_tank = "robot_to_tank";
	private string transform_to_tank = "transform_to_tank";
	private string tank_to_robot = "tank_to_robot";
	private string transform_to_robot = "transform_to_robot";
	private string robot_run = "run";
	
    public Transform robotTransform;
    public Transform tankTransform;

    public Renderer[] robotRenderers;
    public Renderer[] tankRenderers;
	
	private Animation robotAnimations;
	private Animation tankAnimations;
	
	private float modifiedMaxSpeed;
	private bool isTransformed;
	
	/// <summary>
	/// Playback speed of the four transform clips, also used as the divisor for their waits; 2
	/// halves each clip's duration.
	/// </summary>
	private float animationScale = 2f;
	private float multipliedFriction = 1f;
	
	private void Awake()
	{
		this.robotAnimations = robotTransform.animation;
		this.tankAnimations = tankTransform.animation;
		
		robotAnimations[robot_to_tank].speed = animationScale;
		robotAnimations[transform_to_robot].speed = animationScale;
		tankAnimations[tank_to_robot].speed = animationScale;
		tankAnimations[transform_to_tank].speed = animationScale;
	}
	
	private void Start()
	{
		TransformToTank();
	}
        
	private float lastRunAnimationSpeed;
	protected override void _Update(float deltaTime)
	{
		if (carScript != null) {
			// Run speed is 1.5 at top speed, scaled by the share of it reached: 20 of 40 gives
			// 0.75. With a zero max speed the divisor is 1.5 times the speed itself, giving 1 for
			// any nonzero speed. In the air the speed is 0.
			float finalRunSpeed = 1.5f * carScript.HorizontalSpeed / ((carScript.FinalMaxSpeed != 0) ? carScript.FinalMaxSpeed : 1.5f*carScript.HorizontalSpeed);
			if (!carScript.IsCarGrounded())
				finalRunSpeed = 0;
			robotAnimations[robot_run].speed = finalRunSpeed;
			// The crossfade is issued only when the speed has moved at least 0.1 since the last
			// one, not every frame.
			if (Mathf.Abs(lastRunAnimationSpeed - finalRunSpeed) >= 0.1f)
			{
				lastRunAnimationSpeed = finalRunSpeed;
				robotAnimations.CrossFade(robot_run);
			}
		}
	}
	
	public override void TransformToTank()
	{
		animationScale = 2;
		StartCoroutine(IETransformToTank());
	}
	
	private IEnumerator IETransformToTank()
	{
		// The countdown covers both clips at the sped-up rate: clips of 1.2 and 0.8 seconds at
		// scale 2 give 1 second.
		if (carScript != null)	carScript.transformFinishCountdown = (robotAnimations.GetClip(robot_to_tank).length + tankAnimations.GetClip(transform_to_tank).length)/animationScale;
		robotAnimations.Play(robot_to_tank);
		yield return new WaitForSeconds(robotAnimations.GetClip(robot_to_tank).length/animationScale);
        tankTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in tankRenderers)
        {
            singleRenderer.enabled = true;
        }
		// Both models stay active until the end of this frame, and then the outgoing one is
		// hidden.
		yield return new WaitForEndOfFrame();
		robotTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in robotRenderers)
        {
            singleRenderer.enabled = false;
        }
		tankAnimations.Play(transform_to_tank);
		if (carScript != null)
		{
			carScript.SetWheelPresentations();
			// Undoes robot form's friction boost with its reciprocal. On the first call from Start
			// the factor is 1, so nothing changes.
			carScript.MultiplySidewayFrictions(1f/multipliedFriction);
			multipliedFriction = 1f;
			carScript.ModifierMaxSpeed -= modifiedMaxSpeed;
			modifiedMaxSpeed = 0f;
			// isTransformed stays false until the first robot transform, so the initial tank
			// transform does not lower the camera. It is never cleared afterwards.
			if(isTransformed && !GameManager.IsInRaceTest && carScript == GameModel.PlayerCar)
			{
				CameraControl.SmoothFollowScript.distance -= 1f;
				CameraControl.SmoothFollowScript.height -= 1f;
				CameraControl.SmoothFollowScript.absoluteHeight -= 1f;
			}
		}
	}
	
	public override void TransformToRobot()
	{
		animationScale = 2;
		StartCoroutine(IETransformToRobot());
	}
	
	private IEnumerator IETransformToRobot()
	{
		if (carScript != null)
		{
			carScript.transformFinishCountdown = (robotAnimations.GetClip(transform_to_robot).length + tankAnimations.GetClip(tank_to_robot).length)/animationScale;
			carScript.ModifierMaxSpeed += 10f;
			modifiedMaxSpeed = 10f;
		}
		tankAnimations.Play(tank_to_robot);
		yield return new WaitForSeconds(tankAnimations.GetClip(tank_to_robot).length/animationScale);
        robotTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in robotRenderers)
        {
            singleRenderer.enabled = true;
        }
		yield return new WaitForEndOfFrame();
		tankTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in tankRenderers)
        {
            singleRenderer.enabled = false;
        }
		robotAnimations.Play(transform_to_robot);
		robotAnimations.CrossFadeQueued(robot_run);
		
		if(!GameManager.IsInRaceTest && carScript == GameModel.PlayerCar)
		{
			CameraControl.SmoothFollowScript.distance += 1f;
			CameraControl.SmoothFollowScript.height += 1f;
			CameraControl.SmoothFollowScript.absoluteHeight += 1f;
		}
		isTransformed = true;
		if (carScript != null)
		{
			carScript.MultiplySidewayFrictions(1000f);
			multipliedFriction = 1000f;
		}
	}
	
	public override bool isRendering() {
		// Uses only the first robot renderer, so robotRenderers must not be empty.
		return robotRenderers[0].isVisible;
	}
}
