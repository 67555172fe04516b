/*
 * Drives a two-phase projectile. It first rises to a point above its spawn with no target, then
 * locks onto phase1Target and homes in over a longer flight. Init sets phase 0, and
 * ReachedDestinationWithNoTarget calls ChangeToPhase1 on the owning side. Flying then watches the
 * distance so MissTarget can open a dodge prompt locally or tell the network about it.
 * DodgeProcess, ReachTargetAnimate and HitTarget end the flight, each clearing the target car's
 * bookkeeping, while currentPhase and isStartDodge keep these steps from repeating.
 */
using UnityEngine;

public class GlobalCannonBall : BaseAmmunition {

	/// <summary>
	/// 0 while rising with no target and 1 after ChangeToPhase1 has picked phase1Target;
	/// DodgeProcess touches the target car's flags only in phase 1.
	/// </summary>
	private int currentPhase;
	
	/// <summary>
	/// The car transform aimed at in phase 1; ReflectRequireTargetAmmo overwrites it with the
	/// reflected target.
	/// </summary>
	public Transform phase1Target;
	public Renderer myRender;
	public GameObject myParticle;
	
	private float angleDodge;
	
	private float firstPhaseFlyDuration = 0.5f;
	private float secondPhaseFlyDuration = 5;

	public override void Init ()
	{
		// An unset Destination falls back to one unit above the spawn point, so phase 0 still has
		// somewhere to rise to.
		if (Destination == Vector3.zero) {
			Destination = myTransform.position + Vector3.up;
		}
		HasVerticalMovement = true;
		IsRequireTargetObject = false;
		// 0.5 seconds for the climb; ChangeToPhase1 raises it to 5.
		FlyDuration = firstPhaseFlyDuration;
		nearHitSpeedRate = 0.5f;
		
		currentPhase = 0;
		
		angleDodge = 0;
		isDodged = false;
		turnSpeed = 10;
		isDampedTurning = true;
		
		base.Init();
	}

	public override float GetIncomingCountdown (Car checkingTarget)
	{
		// Returns the whole phase duration, not the time left: 0.5 during the climb, 5 in phase 1,
		// or the value DirectAmmoToTarget passed in.
		return FlyDuration;
	}
	
	void ChangeToPhase1 ()
	{
		// Clearing Destination and requiring a target object hands steering over to the target
		// from here on.
		Destination = Vector3.zero;
		currentPhase = 1;
		
		IsRequireTargetObject = true;
		Target = phase1Target;
		if (Target != null) {
			FlyDuration = secondPhaseFlyDuration;
			targetHitPoint = Target.FindChild ("hit_point");
			TargetEnemy = Target.GetComponentInChildren <Car> ();
			// With no Car under the target there is nothing to home on, so the ball is hidden;
			// only a locally owned car records the incoming ammunition.
			if (TargetEnemy == null) {
				Debug.Log (NetworkUniqueID + " Hide due to lack of target enemy");
				EffectManager.Hide (gameObject, 0);
			} else if (TargetEnemy.IsMine()) {
				TargetEnemy.AddTargetingAmmunitions (this);
			}
			
			if (targetHitPoint == null) {
				targetHitPoint = Target;
			}
			// The speed covers 1.5 times the straight distance over the flight time: 100 units
			// over 5 seconds gives 30 units per second.
			FlyHorizontalSpeed = (targetHitPoint.position - myTransform.position).magnitude * 1.5f / FlyDuration;
		} else {
			Debug.Log (NetworkUniqueID + " Hide due to lack of target");
			EffectManager.Hide (gameObject, 0);
		}
	}

	#region Update

	protected override void _Update (float _deltaTime)
	{
		base._Update (_deltaTime);
	}

	protected override void Flying (float _deltaTime)
	{
		base.Flying (_deltaTime);
		// Only phase 1 homes on a car, so this block runs only once a target car is known.
		if (currentPhase == 1 && TargetEnemy != null)
		{
			if (TargetEnemy != null)
			{
				// A dying, dead or disconnected target ends the flight at once.
				if (TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected)
				{
					StartedFlying = false;
					FlyDuration = 0;
					EffectManager.HideImmediately(gameObject);
				}
			}
			else if (TargetEnemy == null)
			{
				StartedFlying = false;
				EffectManager.Hide(gameObject, 0);
			}
			
			// Within 100 units the target is flagged as targeted, unless this ball was reflected,
			// and MissTarget decides whether a dodge starts.
			if (Vector3.Distance (myTransform.position, TargetEnemy.carTransform.position) < 100)
			{
				if (!TargetEnemy.HaveTargeted
				    && isReflected == false
				    )
				{
					TargetEnemy.HaveTargeted = true;
				}
				MissTarget ();
			}
		}
	}
	
	protected override void ReachedDestinationWithNoTarget ()
	{
		// Offline, on the shooter's own client, or after a network hit, the end of the climb shows
		// the ball and switches to phase 1. Other clients hide the renderer and particle instead,
		// because phase 1 starts only on the owning side.
		if (!PhotonNetwork.connected || Shooter.IsMyNetwork() || IsNetworkHit) {
			if (currentPhase == 0)
			{
				if (myParticle != null)
				{
					myParticle.SetActive (true);
				}
				myRender.enabled = true;
				ChangeToPhase1 ();
			}
		} else{
			if (myRender.enabled) {
				if (myParticle != null)
				{
					myParticle.SetActive (false);
				}
				myRender.enabled = false;
			}
		}
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget)
	{
		// Moves the ball one unit back along its forward direction and 0.1 up before it is hidden.
		transform.position -= transform.forward - Vector3.up * 0.1f;
		if (hittedTarget.IsMine())
		{
			GamePresentation.staticScript.HideDodge();
			isStartDodge = false;
		}
		
		GameObject smoke = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		if (hittedTarget != null && hittedTarget.IsMine()) {
			hittedTarget.RemoveTargetingAmmunitions (this);
		}
		if (GameModel.PlayerCar != null) {
			// 10000 is 100 units squared, so the explosion is heard only near the player car.
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f) {
				SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
			}
		}
		smoke.transform.parent = hittedTarget.carTransform;
		Debug.Log (NetworkUniqueID + " Hide due to Reached target");
		EffectManager.HideImmediately (gameObject);
	}
	

	protected override void HitTarget (Car hittedTarget)
	{
		// A hit after the dodge prompt opened for the local car resets the dodge-success streak.
		if (isStartDodge && hittedTarget.IsMine())
		{
			GameManager.NumberDodSuccessSequence = 0;
		}
		
		bool _hittedTarget = false;
		// OnGlobalHit runs before the block check, so HasBlockGlobalAbility then decides between
		// applying the skill's hit effect and reporting a blocked shot.
		hittedTarget.OnGlobalHit(out _hittedTarget);
		if (!hittedTarget.HasBlockGlobalAbility)
		{
			base.HitTarget (hittedTarget);
			SourceSkill.OnHitEffect (hittedTarget, this.NetworkUniqueID);
		}
		else{
			SourceSkill.OnBeBlockedAmmo (hittedTarget, this.NetworkUniqueID);
		}
	}

	#endregion


	protected override void ReflectRequireTargetAmmo (Car hittedTarget)
	{
		base.ReflectRequireTargetAmmo (hittedTarget);
	
		// Copies the new Target so that a later phase-1 switch aims at the reflected target.
		phase1Target = Target;
	
	}
	#region dodge process

	private bool CheckCanMissTarget ()
	{
		if (TargetEnemy.HaveTargeted)
		{
			return true;
		}
		return false;
	}

	private void MissTarget ()
	{
		// No dodge is offered until Flying has flagged the target as targeted.
		if (CheckCanMissTarget ()) {
			// Offline, or on the target's own network side, the local player gets a prompt within
			// 120 units. Otherwise a remote human player is told over the network within 240
			// units. isStartDodge keeps either branch from firing twice.
			if (!NetworkControllerManager.HaveConnected()
			    ||(NetworkControllerManager.HaveConnected () && TargetEnemy.IsMyNetwork())
			    ) {
				if (Vector3.Distance (myTransform.position, TargetEnemy.carTransform.position) < 120f
				    && TargetEnemy.IsMine ()
				    && !isStartDodge
				    ) {
					GamePresentation.staticScript.LaunchDodge (DodgeProcess, LeftRightTest.AngleDir (myTransform.forward, TargetEnemy.carTransform.up * -1, myTransform.forward), this.NetworkUniqueID);
					isStartDodge = true;
				}
			} else if (NetworkControllerManager.HaveConnected ()
			        && TargetEnemy.isNetworkPlayer
			        && !TargetEnemy.IsAIOnNetwork ()
			        && Vector3.Distance (myTransform.position, TargetEnemy.carTransform.position) < 240f
			        && !isStartDodge
			          ) {
				Debug.Log ("======= NotifyLaunchDodge cannon ball: " + NetworkUniqueID + " " + TargetEnemy.name + " " + TargetEnemy._networkView.viewID);
				NetworkControllerManager.NotifyLaunchDodge (NetworkUniqueID, TargetEnemy._networkView.viewID, (int)(LeftRightTest.AngleDir (myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up)));
				isStartDodge = true;
			}
		}
	}

	public override void LaunchDodgeForMultiplay (float _angleDodge)
	{
		// Network-triggered prompt; isStartDodge stops it from stacking with one started locally.
		if (!isStartDodge) {
			GamePresentation.staticScript.LaunchDodge (DodgeProcess, _angleDodge, this.NetworkUniqueID);
			isStartDodge = true;
		}
	}
	#endregion

	#region Reset
	public override void DodgeProcess ()
	{
		isDodged = true;
		Debug.Log ("currentPhase: " + currentPhase);
		// Phase 0 has no target car, so the target's flags are touched only in phase 1.
		if (currentPhase == 1)
		{
			TargetEnemy.HaveTargeted = false;
		}
		StartedFlying = false;
		FlyDuration = 0;
		
		GameObject smoke = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, myTransform.position + 0.5f * Vector3.up, 0.5f);
		if (GameModel.PlayerCar != null) {
			// 1600 is 40 units squared.
			if ((smoke.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600f) {
				SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, smoke.transform);
			}
		}
		
		if (currentPhase == 1) {
			TargetEnemy.RemoveTargetingAmmunitions (this);
		}
		Debug.Log (NetworkUniqueID + " Hide due to Dodge success");
		EffectManager.HideImmediately (gameObject);
	}
	
	#endregion

	public override void DirectAmmoToTarget (Car victim, float duration)
	{
		// The target and duration are set before InitTarget, so it works from the car and flight
		// time passed in here.
		base.DirectAmmoToTarget (victim, duration);
		IsRequireTargetObject = true;
		TargetEnemy = victim;
		FlyDuration = duration;
		InitTarget ();
	}
}
