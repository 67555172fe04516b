/*
 * Runs a short-lived gun bullet on top of BaseAmmunition. Init fixes the flight time at 0.2
 * seconds before the base Init, which sets the speed to distance divided by that time. Flying
 * moves the bullet along its own forward axis until it is within reach of Destination. The first
 * car it enters, other than the shooter's, gets a hit through the shooter, a speed cut and sparks,
 * and the bullet is hidden.
 */
using UnityEngine;

public class AmmoGun : BaseAmmunition
{
	private float	timeSinceStartedFly;
	public Vector3	flyDirection;
	public float	moveSpeed;
	
	private bool	hadImpact	= false;
	
	public override void Init ()
	{
		hittedCharacters		= new System.Collections.Generic.List<GameObject> ();
		
		HasVerticalMovement		= false;
		IsRequireTargetObject	= false;
		FlyDuration				= 0.2f;
		StartedFlying			= false;
		hadImpact				= false;
		// These fields are set before base.Init because the base reads HasVerticalMovement,
		// IsRequireTargetObject and FlyDuration to choose straight flight and compute
		// FlyHorizontalSpeed.
		base.Init ();
		myTransform.parent		= null;
	}
	
	protected override void StartFly ()
	{
		hittedCharacters.Clear ();
		StartedFlying = true;
	}

	protected override void Flying (float _deltaTime)
	{
		Vector3		verticalPosDifference	= Vector3.zero;
		// Fly horizontal to the destination
		float		sqrDistance	= 0;
		// With Destination at zero, sqrDistance stays 0 and the else branch ends the flight at
		// once.
		if (Destination != Vector3.zero)
		{
			FlyHozirontalDirection	= Destination - transform.position;
			sqrDistance				= FlyHozirontalDirection.sqrMagnitude;
		}
		if (sqrDistance >= 0.5f)
		{
			FlyHozirontalDirection	= FlyHozirontalDirection.normalized;
			float	lastFrameDistance		= FlyHorizontalSpeed * _deltaTime;
			lastFrameFlyDirection					= FlyHozirontalDirection * lastFrameDistance + verticalPosDifference;
			// Moves along the bullet's forward axis, not toward Destination. The step length is
			// speed times deltaTime, because the vertical part is always zero.
			myTransform.position			+= myTransform.forward * lastFrameFlyDirection.magnitude;
			FlyDuration				-= _deltaTime;
		}
		else
		{
			FlyDuration		= 0;
		}
	}

	protected override void _Update (float _deltaTime)
	{
		base._Update (_deltaTime);
		timeSinceStartedFly		+= _deltaTime;
	}

	protected override void _OnTriggerEnter (Collider other)
	{
		// hadImpact lets only the first car trigger count, even if several colliders of one car or
		// of several cars are entered.
		if (!hadImpact && Shooter.carTransform != other.transform && other.tag == "Car")
		{
			hadImpact	= true;
			Car		hitedCharacter	= other.transform.root.gameObject.GetComponent<Car> ();
			Shooter.OnTargetHit (hitedCharacter, 1, TypeAmmo.Gun);
			hitedCharacter.ReduceSpeed (10, 0.5f);
			GameObject	sparks	= EffectManager.ShowEffect (GraphicalEffect.SparksGun, myTransform.position, 1);
			EffectManager.HideImmediately (gameObject);
		}
	}
	
	protected override void	ReachedDestinationWithNoTarget ()
	{
		// A bullet that reaches its destination without hitting anything is hidden with no miss
		// effect.
		EffectManager.Hide (gameObject, 0, 0);
	}
}
