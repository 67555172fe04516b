/*
 * Runs every projectile from launch to hit. FixedUpdate drives _Update, which counts down delay,
 * calls StartFly once, moves the projectile in Flying while FlyDuration is above zero, then
 * handles arrival. There are two modes. Targeted ammo steers toward the target's hit_point child
 * every step. Other ammo flies to Destination, with an optional gravity arc. Trigger contacts go
 * through CheckHitCar into OnReachedTarget, which reflects the projectile or applies damage, kill
 * notices and gold. hittedCharacters is shared by all these paths so each object is hit only once
 * per flight.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class BaseAmmunition : MonoBehaviour
{
	public enum		TypeAmmo
	{
		None,
		Normal,
		Drop,
		Homing,
		Global,
		Gun,
		Other
	}
	public int		NetworkUniqueID;
	public bool		 _isNetworkHit;
	public bool		IsNetworkHit
	{
		get { return _isNetworkHit; }
		set { _isNetworkHit = value; }
	}
	private Car 	shooter;
	public Car 		Shooter
	{
		get { return shooter; }
		set { shooter	= value;}		
	}
	private	Car		_targetEnemy;
	public Car 		TargetEnemy
	{
		get { return _targetEnemy; }
		set { _targetEnemy = value;}
	}
	private int	damageAmount;
	public int DamageAmount
	{
		get { return damageAmount; }
		set { damageAmount = value;}
	}
	private Skill	sourceSkill;
	public Skill	SourceSkill
	{
		get { return sourceSkill; }
		set { sourceSkill	= value;}
	}
	private List<Ailment>	_affectedAilments;
	public List<Ailment> AffectedAilments
	{
		get { return _affectedAilments; }
		set { _affectedAilments	= value;}
	}
	private bool _hasVerticalMovement;
	public bool HasVerticalMovement
	{
    	get { return _hasVerticalMovement; }
		set { _hasVerticalMovement	= value; }
	}
	private bool _isDropAmmo;
	public bool IsDropAmmo
	{
    	get { return _isDropAmmo; }
		set { _isDropAmmo = value; }
	}
	
	private Transform	_target;				// Fire gameobject's target
	public Transform 	Target
	{
    	get { return _target; }
		set { _target	= value; }
	}
	/// <summary>
	/// Counted down in FixedUpdate; drop ammo can only hit its own shooter once this reaches zero,
	/// 5 seconds after the object is created.
	/// </summary>
	protected float shooterInvulCountdown	= 5;
	
	/// <summary>
	/// Launch delay in seconds, counted down in _Update; StartFly runs when it first drops below
	/// zero.
	/// </summary>
	public float	delay = 0;
	/// <summary>
	/// Copied into tempStopFlyCountdown on each hit; LateUpdate stops the flight when that copy
	/// reaches zero. With the default 0 the copy never counts down, so a hit does not stop the
	/// flight this way.
	/// </summary>
	protected float	stopFlyCountdown = 0;
	protected float	tempStopFlyCountdown = 0;
	
	protected List<GameObject>	hittedCharacters	= new List<GameObject> ();
	protected Transform	myTransform;
	protected Transform	targetHitPoint;
	public AudioSource[]		sounds;
	
	protected Vector3 lastTargetPos;
	/// <summary>
	/// Remaining flight time; Flying lowers it each step, and _Update treats zero or less as
	/// arrival.
	/// </summary>
	private float	_flyDuration = 0.2f;
	private bool	_startedFlying = true;
	public float	FlyDuration
    {
    	get { return _flyDuration; }
		set { _flyDuration = value; }		
    }
    public bool StartedFlying
    {
    	get { return _startedFlying; }
		set { _startedFlying = value; }
	}
	
	public bool isTrap = false;
	protected bool isReflected = false, cantBeReflected = false;
	protected bool isDodged	= false;
	
	public bool IsDodged
	{
		get { return	isDodged; }
	}

	private Vector3 _flyDirection;
	public Vector3	FlyHozirontalDirection
	{
    	get { return _flyDirection; }
		set { _flyDirection	= value; }
	}
	
	private Vector3 destination;
    public Vector3 Destination
	{
    	get { return destination; }
		set { destination	= value; }
	}
	
	private float	_flySpeed;
	public float	FlyHorizontalSpeed
	{
    	get { return _flySpeed; }
		set { _flySpeed	= value; }
	}
	
	
	private bool	_isRequireTargetObject;
	public bool IsRequireTargetObject
	{
    	get { return _isRequireTargetObject; }
		set { _isRequireTargetObject = value; }
	}
	
	private bool _attachToShooter;
	public bool AttachToShooter
	{
    	get { return _attachToShooter; }
		set { _attachToShooter = value; }
	}

	protected Vector3	lastFrameFlyDirection;
	protected float firstVerticalVelocity			= 0;
	protected float currentVerticalVelocity			= 0;
	protected float timeToReachHighestPos 			= 0;
	private float timeToReachTarget					= 0;
	/// <summary>
	/// Applied only in the last 0.5 seconds of a targeted flight, on top of the speed recomputed
	/// each step.
	/// </summary>
	protected float nearHitSpeedRate	= 1;					// Make a car always be reached, even if that player  needs a turn
	protected float turnSpeed			= 20;
	protected bool  isDampedTurning		= false;
	protected bool	isHomingFly		= false;
	protected float gravityForce		= 10;
	
	private TypeAmmo	_typeAmmo;
	public TypeAmmo		TypeAmmunition
	{
    	get { return _typeAmmo; }
		set { _typeAmmo = value; }
	}
	
	void 	Awake ()
	{
		myTransform				= transform;
	}
	
	// Use this for initialization
	public void	Start () 
	{
		gameObject.layer	= 8;
		// Start runs Init once; the Reflect path calls Init again to re-aim the projectile.
		Init ();
	}
	
	public virtual void		Init ()
	{
		// Resets hit, dodge and reflect state so the projectile can be fired again from scratch.
		isDodged	= false;
		isStartDodge	= false;
		IsNetworkHit	= false;
		isReflected	= false;
		hittedCharacters.Clear ();
		if (IsRequireTargetObject)
		{
			InitTarget ();
		}
		else
		{
			Target			= null;
			targetHitPoint	= null;
			TargetEnemy		= null;
			if (HasVerticalMovement)
			{
				// Arc setup: the rise lasts FlyDuration / 1.4 and starts at velocity rise time
				// times gravity. E.g. FlyDuration 1.4 gives a 1 second rise starting at 10 upward
				// with gravity 10.
				timeToReachTarget					= FlyDuration;
				timeToReachHighestPos				= FlyDuration / 1.4f;
				firstVerticalVelocity				= timeToReachHighestPos * gravityForce;
				currentVerticalVelocity				= firstVerticalVelocity;
			}
			// Speed is distance over flight time, e.g. 30 units in 0.2 s gives 150 per second;
			// FlyDuration must be above zero.
			FlyHorizontalSpeed					= (Destination - gameObject.transform.position).magnitude / FlyDuration;
			FlyHozirontalDirection				= Destination - myTransform.position;
		}
	}
		
	public void		InitTarget ()
	{
		// Target takes priority; failing that, TargetEnemy's transform is used. With neither, the
		// hit point is cleared and StartFly will hide the projectile.
		if (Target != null)
		{
			targetHitPoint		= Target.FindChild ("hit_point");		// Get target last position
			TargetEnemy			= Target.GetComponentInChildren <Car> ();
		}
		else if (TargetEnemy != null)
		{
			Target 				= TargetEnemy.transform;
			targetHitPoint		= Target.FindChild ("hit_point");		// Get target last position
		}
		else
		{
			targetHitPoint		= null;
			TargetEnemy			= null;
			Debug.LogError ("Lack target " + name);
			return;
		}
		// If targetHitPoint does not exists, move towards target instead
		if (targetHitPoint == null)
		{
			targetHitPoint			= Target;
		}
			
		// The 1.2 factor sets the starting speed 20% above distance over time, e.g. 50 units in 1
		// s gives 60 per second; Flying recomputes the speed on later steps.
		FlyHorizontalSpeed					= (targetHitPoint.position - gameObject.transform.position).magnitude * 1.2f / FlyDuration;
		FlyHozirontalDirection				= targetHitPoint.position - myTransform.position;
	}

	protected virtual void StartFly ()
	{
		hittedCharacters.Clear ();
		// Projectiles not attached to the shooter are detached, so they move in world space and
		// _Update's arrival check can run.
		if (!AttachToShooter)	transform.parent			= null;
		if (IsRequireTargetObject)
		{
			if (targetHitPoint != null)
			{
				// Targeted ammo starts one unit ahead along its forward axis.
				transform.position				+= transform.forward;
				StartedFlying					= true;
			}
			else
			{
				EffectManager.Hide (gameObject, 0.2f);
			}
		}
		else
		{
			StartedFlying					= true;
		}
	}
	
	public virtual void	DirectAmmoToTarget  (Car victim, float duration)
	{
		Debug.Log ("Set is network hit to TRUE for " + NetworkUniqueID + " victim: " + victim._networkView.viewID);
		IsNetworkHit			= true;
		// Keeps the shorter of the two times, e.g. 1.0 s remaining and a 0.3 s network duration
		// leaves 0.3 s.
		FlyDuration =  Mathf.Min (FlyDuration, duration);
	}
	
    private void FixedUpdate()
    {
    	if (shooterInvulCountdown > 0)
    	{
    		shooterInvulCountdown -= Time.fixedDeltaTime;
    	}
    	// All flight runs on the fixed timestep, while the stop countdown in LateUpdate uses frame
    	// time.
    	_Update (Time.fixedDeltaTime);
	}

	private void LateUpdate()
	{
		if (tempStopFlyCountdown > 0)
		{
			tempStopFlyCountdown	-= Time.deltaTime;
			if (tempStopFlyCountdown <= 0)
			{
				StartedFlying			= false;
			}
		}
	}

	protected virtual void _Update (float _deltaTime)
	{
		if (delay >= 0)
		{
			delay	-= _deltaTime;
			if (delay < 0)
			{
				// A large value keeps the delay branch from launching again for 9999 seconds,
				// because delay still counts down while it is zero or above.
				delay	= 9999;
				StartFly ();
			}
		}
		if (StartedFlying)
		{
			if (FlyDuration > 0)
			{
				Flying (_deltaTime);
			}
			else if (FlyDuration <= 0)
			{
				// Arrival is handled every tick while StartedFlying stays true and FlyDuration is
				// zero or less. hittedCharacters stops CheckHitCar from counting the same target
				// twice.
				if (transform.parent == null || AttachToShooter)
				{
					// On a client that does not own the shot, a hit confirmed over the network
					// only plays the impact animation.
					if (!IsMine () && IsNetworkHit)
					{
						ReachTargetAnimate (TargetEnemy);
					}
					// Targeted ammo snaps to the target's hit_point, or to the target itself,
					// unless the target object is on layer 10. It then checks a hit only when the
					// car asks for direct calculation.
					if (Target != null && IsRequireTargetObject && Target.gameObject.layer != 10)
					{
						Transform	hitPoint	= Target.FindChild ("hit_point");		// Get target last position
						if (hitPoint == null)
						{
							hitPoint	= Target;
						}
						myTransform.position	= hitPoint.position;
						if (TargetEnemy == null)
						{
							Debug.LogError ("Null target enemy: " + name);
							StartedFlying = false;
							EffectManager.Hide (gameObject, 0);
						}
						else if (TargetEnemy.NeedDirectAmmoCalculate && !hittedCharacters.Contains (Target.gameObject))
						{
							CheckHitCar (TargetEnemy);
						}
					}
					else
					{
						ReachedDestinationWithNoTarget ();
					}
				}
			}
		}
	}
	
	public virtual float GetIncomingCountdown (Car checkingTarget)
	{
		return FlyDuration;
	}
	
	protected virtual void	ReachedDestinationWithNoTarget ()
	{
		if (GameModel.PlayerCar != null)
		{
			// The miss explosion only shows within 100 units of the player's car; the projectile
			// is hidden either way.
			if ((myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000)		// 100 * 100
			{
				EffectManager.ShowEffect (GraphicalEffect.MissExplosion, myTransform.position, 1);
			}
		}
		EffectManager.HideImmediately (gameObject);
	}
	
	protected virtual void Flying (float _deltaTime)
	{
		Vector3		verticalPosDifference	= Vector3.zero;
		float		sqrDistance	= 0;
		// Fly vertically (in gravity situation)
		if (HasVerticalMovement)
		{
			if (timeToReachHighestPos > 0)		// If the projectile having upward force
			{
				timeToReachHighestPos			-= _deltaTime;
				// Rising velocity is the launch velocity minus gravity times elapsed time. E.g.
				// launch velocity 10, timeToReachTarget 1.4 and FlyDuration 0.9 give 0.5 s elapsed
				// and a velocity of 5.
				currentVerticalVelocity		= firstVerticalVelocity - gravityForce * TimeSinceStartFlyingUp ();
				verticalPosDifference					= Vector3.up * currentVerticalVelocity * _deltaTime;
			}
			else
			{
				// timeToReachHighestPos has counted down to about zero by now, so this time is
				// roughly time since launch. The fall therefore starts near the launch velocity.
				currentVerticalVelocity		= gravityForce * TimeSinceStartFlyingDown ();
				verticalPosDifference					= Vector3.down * currentVerticalVelocity * _deltaTime;
			}
		}
		if (IsRequireTargetObject)
		{
			//Update last target position and fly direction
			if (TargetEnemy != null)			//There is enemy target
			{
				// A target that is dying, dead or disconnected ends the flight and releases its
				// HaveTargeted flag.
				if (TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected)
				{
					if (TargetEnemy.HaveTargeted)	TargetEnemy.HaveTargeted	= false;
					StartedFlying = false;
					EffectManager.Hide (gameObject, 0);
				}
			}
			else if (TargetEnemy == null)		// No target enemy 
			{
				StartedFlying = false;
				EffectManager.Hide (gameObject, 0);
			}
			if (StartedFlying)
			{
				UpdateLastTargetPos ();
				sqrDistance				= (lastTargetPos - myTransform.position).sqrMagnitude;
				if (!isDampedTurning)
				{
					FlyHozirontalDirection				= lastTargetPos - myTransform.position;
				}
				else
				{
					Vector3		currentDirection	= lastTargetPos - myTransform.position;
					float		angle				= Vector3.Angle (FlyHozirontalDirection, currentDirection);
					// The turn fraction is turnSpeed / angle * dt, capped at 1. E.g. 20 / 40° *
					// 0.02 gives 0.01; a zero angle gives infinity, which the cap turns into 1.
					FlyHozirontalDirection				= Vector3.Lerp (FlyHozirontalDirection, currentDirection, Mathf.Min (1, turnSpeed / angle * _deltaTime));
				}
				// Speed is remaining distance over remaining time, so the projectile lands as the
				// duration runs out.
				FlyHorizontalSpeed					= FlyHozirontalDirection.magnitude / FlyDuration;
				if (FlyDuration < 0.5f)
				{
					FlyHorizontalSpeed				*= nearHitSpeedRate;
				}
			}
		}
		else if (Destination != Vector3.zero)
		{
			FlyHozirontalDirection	= Destination - transform.position;
			sqrDistance				= FlyHozirontalDirection.sqrMagnitude;
		}
		// Within about 0.71 units (squared 0.5), the projectile counts as arrived. Attached ammo
		// keeps counting down; other ammo ends its flight.
		if (sqrDistance >= 0.5f)
		{
			FlyHozirontalDirection			= FlyHozirontalDirection.normalized;
			float	lastFrameDistance		= FlyHorizontalSpeed * _deltaTime;
			lastFrameFlyDirection					= FlyHozirontalDirection * lastFrameDistance + verticalPosDifference;
			if (!isHomingFly)
			{
				myTransform.position			+= lastFrameFlyDirection;
			}
			else
			{
				// Homing flight moves along the current facing, so the path bends only as fast as
				// LookatTarget turns the object.
				myTransform.position			+= myTransform.forward * lastFrameFlyDirection.magnitude;
			}
			FlyDuration				-= _deltaTime;
			LookatTarget (turnSpeed, myTransform.position + lastFrameFlyDirection, myTransform);
		}
		else if (AttachToShooter)
		{
			FlyDuration				-= _deltaTime;
		}
		else
		{
			FlyDuration	= 0;
		}
	}
	
	// To look at the fly direction, not the actual navigation of onboard radar
	protected virtual void LookatTarget (float turnSpeed, Vector3 destination, Transform myTransform)
	{
		// Aims at the current position plus the last step, so the projectile faces its direction
		// of travel.
		Utility.SmoothLookAt (turnSpeed, myTransform.position + lastFrameFlyDirection, myTransform);
	}
	
	protected virtual float TimeSinceStartFlyingUp ()
	{
		return timeToReachTarget - FlyDuration;
	}
	
	protected virtual float TimeSinceStartFlyingDown ()
	{
		return timeToReachTarget - timeToReachHighestPos - FlyDuration;
	}
	
	protected virtual void UpdateLastTargetPos ()
	{
		if (targetHitPoint != null)
		{
			lastTargetPos				= targetHitPoint.position;
			if (Shooter != null && !Shooter.IsMyNetwork () && !IsNetworkHit)
			{
				// Applies when the shooter is not on this client and no network hit is set.
				// Integer Random.Range excludes its upper bound, so x and z offsets run from -5 to
				// 4, with y raised by 5.
				lastTargetPos			+= new Vector3 (UnityEngine.Random.Range (-5, 5), 5, UnityEngine.Random.Range (-5, 5));
			}
		}
		else
		{
			Debug.LogError ("LAck target pos");
		}
	}

	public void  OnTriggerEnter (Collider other)
	{
		_OnTriggerEnter (other);
	}
	
	protected virtual void _OnTriggerEnter (Collider other)
	{
		// Contacts are checked against the collider's root object, so every collider of one car
		// counts as a single hit.
		if (!hittedCharacters.Contains (other.transform.root.gameObject))
		{
			// Offline play, no shooter, or a locally owned shooter resolves both car and block
			// hits. Other clients resolve only drop ammo hitting cars.
			if (!PhotonNetwork.connected || Shooter == null || Shooter._networkView.isMine)
			{
				CheckHitCar (other.transform.root.GetComponentInChildren <Car> ());
				CheckHitBlock (other);
			}
			else if (IsDropAmmo)
			{
				CheckHitCar (other.transform.root.GetComponentInChildren <Car> ());
			}
		}
	}
	
	private void CheckHitCar (Car otherCharacter)
	{
		// Drop ammo hitting a car that blocks it goes to OnBlockDropAmmo, and no damage path runs.
		if (otherCharacter != null && IsDropAmmo && otherCharacter.HaveBlockDropAmmo ())
		{
			otherCharacter.OnBlockDropAmmo (this);
		}
		else
		{
			if (!IsRequireTargetObject)
			{
				if (otherCharacter != null && !hittedCharacters.Contains (otherCharacter.gameObject))
				{
					bool	isHittingEnemy	= false;
					// The shooter's own car is hit only by traps, reflected shots, or drop ammo
					// once the 5-second invulnerability has run out.
					if (otherCharacter != shooter)		isHittingEnemy	= true;	// normal bullet
					else if (isTrap || isReflected)		isHittingEnemy	= true;	// nasty user bullet (trap, counter)
					else if (IsDropAmmo && shooterInvulCountdown <= 0)
						isHittingEnemy = true;	// drop bullet
					if (isHittingEnemy)
					{
						hittedCharacters.Add (otherCharacter.gameObject);
						OnReachedTarget (otherCharacter);					
					}
				}
			}
			else				// There are more than one car called script now
			{
				// Targeted ammo hits only its TargetEnemy; it hits the shooter only when reflected
				// back or used as a trap.
				if (otherCharacter != null && otherCharacter == TargetEnemy )
				{
					if ((otherCharacter != shooter) || 
						((isTrap || isReflected) && otherCharacter == shooter))
					{
						hittedCharacters.Add (otherCharacter.gameObject);
						OnReachedTarget (otherCharacter);
					}					
				}
			}
		}
	}
	
	private void CheckHitBlock (Collider other)
	{
		BlockEvent			block	= other.gameObject.GetComponent <BlockEvent> ();
		if (block != null)
		{
			// The block's root is recorded so one projectile triggers it only once.
			hittedCharacters.Add (other.transform.root.gameObject);
			block.OnHit (Shooter, transform.position);
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, block.transform);
		}
	}

	private void	OnTriggerExit (Collider other)
	{
		_OnTriggerExit (other);
	}
	
	protected virtual void	_OnTriggerExit (Collider other)
	{
	}

	protected virtual void Reflect (Car hittedTarget)
	{
		Debug.Log ("Reflect");
		Vector3		reverseDirection	= -myTransform.forward;
		Vector3		hitDirection		= (myTransform.position - hittedTarget.carTransform.position).normalized;
		float		incidentAngle		= Vector3.Angle (reverseDirection, hitDirection);
		// This mirrors the flight direction about the hit normal: 2cos(θ)·n − r equals forward −
		// 2(forward·n)n. E.g. head-on, forward (0,0,1) and n (0,0,-1) give (0,0,-1), straight
		// back.
		Vector3		reflectDirection	= hitDirection * 2 * Mathf.Cos (incidentAngle * Mathf.Deg2Rad);
		Vector3		destinationDir		= reflectDirection - reverseDirection;
		// The new destination lies SourceSkill.Range units along the mirrored direction.
		Destination						= myTransform.position + destinationDir * SourceSkill.Range;
		isReflected				= true;
		if (GameModel.PlayerCar != null)
		{
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500)		// 50 * 50
			{
				ReflectAnimate (hittedTarget);
			}
		}
	}
	
	protected virtual void ReflectRequireTargetAmmo (Car hittedTarget)
	{
		Target							= Shooter.carTransform;
		if (Target != null)
		{
			targetHitPoint				= Target.FindChild ("hit_point");		// Get target last position
			TargetEnemy					= Shooter;
		}
		else
		{
			Debug.LogError ("Lack target");
		}
		// If targetHitPoint does not exists, move towards target instead
		if (targetHitPoint == null)
		{
			targetHitPoint			= Target;
		}
		Init ();
		// Set after Init, because Init resets isReflected to false.
		isReflected			= true;
		if (GameModel.PlayerCar != null)
		{
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500)		// 50 * 50
			{
				ReflectAnimate (hittedTarget);
			}
		}
	}
	
	protected virtual void ReflectBeam ()
	{
		if (!Shooter.IsDying)
		{
			// Beams have no flight to turn around, so the shooter takes the hit directly.
			HitTarget (Shooter);
			ReachTargetAnimate (Shooter);
			if (Shooter.IsDying || Shooter.IsDied)
			{
				GamePresentation.staticScript.AddNotifications	(Shooter.carName + " has been destroyed by it's own weapon", true);
			}
		}
	}

	protected void ReflectAnimate (Car hittedTarget)
	{
		if (Shooter != null && Shooter.IsMine())
		{
			Debug.Log ("ReflectAnimate");
		}
		GameObject	reflect	= EffectManager.ShowEffect (GraphicalEffect.Reflect, hittedTarget.carTransform.position, 2);
		reflect.transform.parent	= hittedTarget.carTransform;
		reflect.transform.forward	= hittedTarget.transform.forward;

		if (GameModel.PlayerCar != null)
		{
			// The effect always spawns and stays parented to the car; the sound plays only within
			// 20 units of the player's car.
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400)		// 20 * 20
			{
				SoundManager.PlayClipEnum (SoundClipEnum.reflect, 0, hittedTarget.carTransform);
			}
		}
	}
	
	public void	OnReachedTarget (Car hittedTarget)
	{
		tempStopFlyCountdown	= stopFlyCountdown;
		if (hittedTarget != null)
		{
			if (hittedTarget.IsMine ())
			{
				hittedTarget.RemoveTargetingAmmunitions (this);
			}
			hittedTarget.OnIncomingAmmunition (0.2f);
			// A car that reflects everything sends the shot back unless the shot was already
			// reflected, is a trap, or cannot be reflected.
			if (hittedTarget.CanReflectAll && !isReflected && !isTrap && !cantBeReflected)
			{
				ReflectGeneral (hittedTarget);
			}
			else
			{
				bool	isDodged	= false;
				// Captured before the hit, so only the shot that kills the car adds the kill
				// notice and the 50 gold.
				bool	isDyingBefore	= hittedTarget.IsDying;
				hittedTarget.OnAnythingHit (out isDodged);
				if (!isDodged && !isDyingBefore)
				{
					HitTarget (hittedTarget);
				}
				else if (SourceSkill == null)
				{
					Debug.LogError (name + "'s sourceSkill is null");
					Debug.LogError (name + "'s hittedTarget is null");
				}
				else
				{
					SourceSkill.OnBeBlockedAmmo (hittedTarget, NetworkUniqueID);
				}
				ReachTargetAnimate (hittedTarget);
				if (!isDyingBefore)
				{
					if (isTrap)
					{
						if (hittedTarget.IsDying || hittedTarget.IsDied)
						{
							GamePresentation.staticScript.AddNotifications (Shooter.carName + " has been destroyed by TRAP", true);
						}
					}
					else if (isReflected)
					{
						if (hittedTarget.IsDying || hittedTarget.IsDied)
						{
							GamePresentation.staticScript.AddNotifications (Shooter.carName + " has been destroy by reflected ammunition", true);
							if (hittedTarget != Shooter)	Shooter.RewardGold (50);
						}
					}
					else if (Shooter != null && TargetEnemy != null && TargetEnemy == hittedTarget)
					{
						if (hittedTarget.IsDying || hittedTarget.IsDied)
						{
							GamePresentation.staticScript.AddNotifications (Shooter.carName + " destroyed " + hittedTarget.carName, true);
							Shooter.RewardGold (50);
						}
					}
					else if (hittedTarget != null)
					{
						if (hittedTarget.IsDying || hittedTarget.IsDied)
						{
							if (Shooter != null)
							{
								GamePresentation.staticScript.AddNotifications (hittedTarget.carName + " has been destroyed by " + Shooter.carName, true);
								Shooter.RewardGold (50);
							}
							else
							{
								Debug.Log ("die by " + gameObject.name);
								GamePresentation.staticScript.AddNotifications (hittedTarget.carName + " has been destroyed", true);
							}
						}
					}	
				}
				if (hittedTarget.HaveTargeted) hittedTarget.HaveTargeted = false;
			}
		}
		else
		{
			ReachedObjectAnimate ();
		}
	}
	
	public void ReflectGeneral (Car hittedTarget)
	{
		if (hittedTarget.IsMine ())
		{
			GamePresentation.staticScript.HideDodge ();
			isStartDodge = false;
		}
		// Order matters: a non-zero Destination marks destination ammo, then targeted ammo; the
		// rest are treated as beams.
		if (Destination != Vector3.zero)
		{
			Reflect (hittedTarget);
		}
		else if (IsRequireTargetObject)
		{
			ReflectRequireTargetAmmo (hittedTarget);
		}
		else // beam
		{
			ReflectBeam ();
		}
		hittedTarget.OnReflect ();
		// Only the shooter's owner sends the reflect over the network.
		if (PhotonNetwork.connected && Shooter.IsMine ())
		{
			NetworkControllerManager.Reflect (NetworkUniqueID, hittedTarget._networkView.viewID);
		}
	}
	
	protected virtual void HitTarget (Car hittedTarget)
	{
		// No damage is sent without a shooter, a target, or damage above zero.
		if (hittedTarget != null && damageAmount > 0 && Shooter != null)
		{
			Shooter.OnTargetHit (hittedTarget, damageAmount, TypeAmmunition);
		}
	}
	
	// Override this method to show some reached hit point animation
	protected virtual void	ReachTargetAnimate (Car hittedTarget)
	{
	}
	
	private void	ReachedObjectAnimate ()
	{
		if (GameModel.PlayerCar != null)
		{
			if ((myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000)		// 100 * 100
			{
				// A contact with no car plays an explosion and sound, but only within 100 units of
				// the player's car.
				GameObject	bombObject		= EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, myTransform.position, 2);
				SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, bombObject.transform);
			}
		}
	}
	
	public void PunchObject (float _x, float _y, float _z, float _time)
	{
		Hashtable	htable		= new Hashtable();
		htable.Add ("x", _x);
		htable.Add ("y", _y);
		htable.Add ("z", _z);
		htable.Add ("time", _time);
		// Loop type loop makes the scale punch repeat until the tween is stopped.
		htable.Add ("looptype", iTween.LoopType.loop);
		iTween.PunchScale (gameObject, htable);
	}
	
	public bool IsMine ()
	{
		if (Shooter == null)	return false;
		// Offline, any projectile with a shooter counts as local; with no shooter it never does.
		return (!PhotonNetwork.connected || Shooter._networkView.isMine);
	}
	
	public bool isStartDodge;
	
	public virtual void LaunchDodgeForMultiplay(float angleDodge)
	{
	}
	
	public virtual void DodgeProcess()
	{	
		isDodged		= true;
	}
}
