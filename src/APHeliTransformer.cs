/*
 * Drives a vehicle that switches between a helicopter-style tank form and a rolling robot form,
 * each a separate model whose object and renderers are turned on or off. The transform calls start
 * coroutines that play clips, swap the models and add or remove speed, handling and camera offsets
 * on the shared car. The amounts added are recorded so the reverse transform subtracts them. Each
 * frame, _Update scales the run clip to the car's speed, bobs the tank model near top speed and
 * switches the car's dust trail on or off. A set of touching objects, kept by the car's collision
 * events, decides whether the robot form may turn and whether dust shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class APHeliTransformer : BaseTransformer
{
	public Renderer[] robotRenderers;
	public Renderer[] tankRenderers;
	public Transform robotTransform;
	public Transform tankTransform;
	Animation tankAnimations;
	Animation robotAnimations;
	float lastRunAnimationSpeed;
	/// <summary>
	/// Local rest position of the tank model; the float bob runs between this and heliHighestPos,
	/// 0.5 units above it.
	/// </summary>
	Vector3 heliOrigionalPos;
	Vector3 heliHighestPos;
	bool isHeliFlyingUp;
	bool shouldFloat;
	HeliFan[] heliFanScripts;
	/// <summary>
	/// Max-speed bonus added by the robot transform, kept so the tank transform removes exactly
	/// what was added.
	/// </summary>
	float modifiedMaxSpeed;
	bool isTransformed;
	/// <summary>
	/// True while a transform coroutine runs; while set, _Update does not start the dust trail.
	/// </summary>
	bool isTransforming;
	/// <summary>
	/// Torque bonus accumulated by robot transforms, subtracted and zeroed by the tank transform.
	/// </summary>
	float modifiedHandling;
	/// <summary>
	/// Objects on layers 10 or 12 now in contact, filled and emptied by the collision handlers.
	/// </summary>
	HashSet<GameObject> touchingGameObjects = new HashSet<GameObject>();
	
	string transform_to_tank = "transform_to_tank";
	string tank_to_robot = "tank_to_robot";
	string roll = "roll";
	string run = "run";

	/// <summary>
	/// Playback speed for the transform clips; waits and countdowns divide clip lengths by it, so
	/// at 2 a 1.2 s clip takes 0.6 s.
	/// </summary>
	float animationScale = 2;

	void Awake()
	{
		tankAnimations = tankTransform.animation;
		robotAnimations = robotTransform.animation;
		heliOrigionalPos = tankTransform.localPosition;
		heliHighestPos = heliOrigionalPos + 0.5f * Vector3.up;
		heliFanScripts = tankTransform.GetComponentsInChildren<HeliFan>();
		
		if (carScript != null)
		{
			// Collisions arrive through the car's events, so these handlers follow the car's
			// contacts.
			carScript.OnCollionEnterEventHandler += OnCollisionEnter;
			carScript.OnCollionExitEventHandler += OnCollisionExit;
		}
	}
	
	protected override void _Update(float deltaTime)
	{
		if (carScript != null)
		{
			//set run animation speed which propotional to horizontal speed
			float normalizedHorizontalSpeed = 3 * this.carScript.HorizontalSpeed / (this.carScript.FinalMaxSpeed == 0 ? 3*this.carScript.HorizontalSpeed : this.carScript.FinalMaxSpeed);
			// Example: HorizontalSpeed 20 and FinalMaxSpeed 60 give 3*20/60 = 1.0; with
			// FinalMaxSpeed 0 the denominator becomes 3*HorizontalSpeed, giving 1 while moving.
			tankAnimations[run].speed = normalizedHorizontalSpeed;

			if (Mathf.Abs(lastRunAnimationSpeed - normalizedHorizontalSpeed) >= 0.1f)
			{
				lastRunAnimationSpeed = normalizedHorizontalSpeed;
			}
			
			// Floating starts within 5 of top speed, e.g. from 55 when FinalMaxSpeed is 60.
			if (carScript.HorizontalSpeed >= carScript.FinalMaxSpeed - 5)
			{
				shouldFloat = true;
			}
			else
			{
				shouldFloat = false;
			}
			
			if (shouldFloat)
			{
				HeliFloating(deltaTime);
			}
			else
			{
				HeliResetingFloating(deltaTime);
			}
		}
		
		if (carScript != null)
		{
			// Dust is turned off below speed 15 or in tank form, and turned back on only for a
			// robot moving at 15 or more, touching something and not mid-transform.
			if(carScript.IsDustTrailEnabled() )
			{
				if (carScript.CurrentSpeed < 15 || carScript.currentCarForm == CarFormEnum.Tank)
				{
					carScript.DisableDustTrail();
				}
			}
			else if(!carScript.IsDustTrailEnabled() && carScript.CurrentSpeed >= 15 && touchingGameObjects.Count > 0 && carScript.currentCarForm == CarFormEnum.Robot && !isTransforming)
			{
				carScript.EnableDustTrail(carScript.carTransform.position, 9999f, true);
			}
		}
	}
	
	void HeliFloating(float deltaTime)
	{
		// Moves the tank model up or down at 0.2 units per second and reverses at the two bounds,
		// so each leg of the 0.5-unit bob takes about 2.5 s.
		if(isHeliFlyingUp)
		{
			this.tankTransform.localPosition += 0.2f * Vector3.up * deltaTime;
			if(this.tankTransform.localPosition.y > heliHighestPos.y)
			{
				isHeliFlyingUp = false;
			}
		}
		else
		{
			this.tankTransform.localPosition -= 0.2f * Vector3.up * deltaTime;
			if(this.tankTransform.localPosition.y < heliOrigionalPos.y)
			{
				isHeliFlyingUp = true;
			}
		}
	}
	
	void HeliResetingFloating(float deltaTime)
	{
		// Each frame moves the model back by the gap times deltaTime, an easing that slows near
		// rest and stops once within 0.05 units.
		if(Mathf.Abs(this.tankTransform.localPosition.y - heliOrigionalPos.y) > 0.05f)
		{
			this.tankTransform.localPosition += (heliOrigionalPos.y - this.tankTransform.localPosition.y) * Vector3.up * deltaTime;
		}
	}
	
	public override void TransformToRobot()
	{
		animationScale = 2;
		StartCoroutine(IETransformToRobot());
	}

	IEnumerator IETransformToRobot()
	{
		isTransforming = true;
		
		if (carScript != null)
		{
			// The countdown equals the scaled clip length, e.g. a 1.2 s clip at scale 2 gives 0.6
			// s.
			carScript.transformFinishCountdown = tankAnimations.GetClip(tank_to_robot).length / animationScale;
			carScript.UpdateEngineSound(carScript.transformFinishCountdown);
			carScript.ModifierMaxSpeed += 5;
			modifiedMaxSpeed = 5;
			
			carScript.torqueForceMultipler += 0.3f;
			modifiedHandling += 0.3f;
			
			carScript.EndGunShot();
		}
		
		SoundManager.PlayClipEnum(SoundClipEnum.transform_heli_to_ball,0,carScript.carTransform);
		tankAnimations[tank_to_robot].speed = animationScale;
		tankAnimations.Play(tank_to_robot);
		
		yield return new WaitForSeconds(tankAnimations.GetClip(tank_to_robot).length / animationScale);
		// The robot is shown before the frame ends and the tank hidden after it, so both are
		// active for one frame and no frame shows neither.
		robotTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in robotRenderers)
			singleRenderer.enabled = true;

		yield return new WaitForEndOfFrame();
		
		tankTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in tankRenderers)
			singleRenderer.enabled = false;

		robotAnimations.Play(roll);
		
		// Camera offsets apply only to the player's car outside race tests; IETransformToTank
		// removes them.
		if (GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
		{
			CameraControl.SmoothFollowScript.distance += 2;
			CameraControl.SmoothFollowScript.height += 2;
			CameraControl.SmoothFollowScript.absoluteHeight += 1;
		}
		
		isTransformed = true;
		isTransforming = false;
	}

	public override void TransformToTank()
	{
		animationScale = 2;
		StartCoroutine(IETransformToTank());
	}

	IEnumerator IETransformToTank()
	{
		isTransforming = true;
		
		if (carScript != null)
		{
			carScript.transformFinishCountdown = tankAnimations.GetClip(transform_to_tank).length / animationScale;
			carScript.UpdateEngineSound(carScript.transformFinishCountdown);
			
			// The handling bonus is removed at once; the speed bonus is removed later, after the
			// model swap.
			if (modifiedHandling != 0)
			{
				carScript.torqueForceMultipler -= modifiedHandling;
				modifiedHandling = 0;
			}
		}
		
		SoundManager.PlayClipEnum(SoundClipEnum.transform_ball_to_heli,0,carScript.carTransform);
		
		tankTransform.gameObject.SetActive(true);
		foreach (Renderer singleRenderer in tankRenderers)
			singleRenderer.enabled = true;

		yield return new WaitForEndOfFrame();

		robotTransform.gameObject.SetActive(false);
		foreach (Renderer singleRenderer in robotRenderers)
			singleRenderer.enabled = false;

		#region temporary code to play from last running frame
		// A negative speed set before Play makes the tank_to_robot clip play backwards from its
		// current frame, then queue the run loop.
		tankAnimations[tank_to_robot].speed = -animationScale;
		tankAnimations.Play(tank_to_robot);
		tankAnimations.CrossFadeQueued(run);
		#endregion
		
		if (carScript != null)
		{
			carScript.ModifierMaxSpeed -= modifiedMaxSpeed;
			modifiedMaxSpeed = 0;
			
			// isTransformed is set only by IETransformToRobot and never cleared, so the camera is
			// pulled back only after a robot transform has added the offsets.
			if (isTransformed && GameManager.IsInRaceTest == false && this.carScript == GameModel.PlayerCar)
			{
				CameraControl.SmoothFollowScript.distance -= 2;
				CameraControl.SmoothFollowScript.height -= 2;
				CameraControl.SmoothFollowScript.absoluteHeight -= 1;
			}
		}
		isTransforming = false;
	}

	public override bool CanLaunchGun()
	{
		if (carScript.currentCarForm == CarFormEnum.Robot)
			return false;
		
		return true;
	}
	
	void OnCollisionEnter(Collision hit)
	{
		if (hit.gameObject.layer == 12 || hit.gameObject.layer == 10) // walltiles or cars
		{
			if (!touchingGameObjects.Contains(hit.gameObject))
			{
				touchingGameObjects.Add(hit.gameObject);
			}

			#region dust trail
			// Dust may start here in any form; in tank form _Update turns it off again on the next
			// frame.
			if(!carScript.IsDustTrailEnabled() && carScript.CurrentSpeed >= 15)
				carScript.EnableDustTrail(carScript.carTransform.position, 9999f, true);
			#endregion
		}
	}
	
	void OnCollisionExit(Collision hit)
	{
		if (hit.gameObject.layer == 12 || hit.gameObject.layer == 10) // walltiles or cars
		{
			touchingGameObjects.Remove(hit.gameObject);
			
			// The trail stops only when the last tracked object leaves.
			if(touchingGameObjects.Count == 0 && carScript.IsDustTrailEnabled())
				carScript.DisableDustTrail();
		}
	}
	
	public override bool CanTurn()
	{
		// Tank form can always turn; robot form only while touching at least one tracked object.
		if (carScript.currentCarForm == CarFormEnum.Tank)
			return true;
		
		return touchingGameObjects.Count > 0;
	}
	
	public override bool isRendering() 
	{ 
		// Visibility is read from the first robot renderer only.
		return robotRenderers[0].isVisible;
	}

	public override bool HasEngineSound()
	{
		return true;
	}
	
	public override SoundClipEnum EngineSound()
	{
		// Robot form uses the ball engine clip; any other form uses the heli clip.
		if (carScript.currentCarForm == CarFormEnum.Robot)
		{
			return SoundClipEnum.ball_engine;
		}
		else
		{
			return SoundClipEnum.heli_engine;
		}
	}
}
