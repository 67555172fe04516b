/*
 * Sends a homing cannon ball hopping along the track's checkpoints toward a target car, with one
 * parabolic hop for every other checkpoint. Init calls LaunchFly, which builds jumpingPath through
 * CalculateJumpingPath. Flying then steers to the first path point, pops it on arrival and starts
 * the next hop with StartFlyUp, rebuilding the path if the target has moved far ahead. As the path
 * shrinks it warns the target and may open a dodge prompt through MissTarget. Reflect restarts the
 * whole setup toward the shooter, and multiTarget allows one relaunch toward the car ahead.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpingCannonBall : BaseAmmunition {
	private bool isFlyingUp;
	private float timeSinceStartFlyingUp;
	private float timeSinceStartFlyingDown;
	private float timeToTravelToNextPoint;
	private int targetCheckPointIndex;
	private int startCheckPointIndex;
	private bool isLastFlyPart;
	public bool multiTarget;
	
	private Vector3 normalSize = new Vector3 (2, 2, 2);
	/// <summary>
	/// Raised checkpoint positions still to visit, nearest first; when it is empty, the next hop
	/// goes to the car itself.
	/// </summary>
	private List <Vector3> jumpingPath;
	
	private float angleDodge;
	
	
	public override void Init ()
	{
		isDodged = false;
		isReflected = false;
		// Vertical acceleration used by the hop formulas in StartFlyUp and Flying.
		gravityForce = 100;
		hittedCharacters.Clear ();
		IsRequireTargetObject = true;
		HasVerticalMovement = true;
		isLastFlyPart = false;
		
		IsNetworkHit = false;
		
		// LaunchFly sets TargetEnemy; a null Target leaves it unset, and then no car is told.
		LaunchFly (Shooter, Target);
		if (TargetEnemy != null && TargetEnemy.IsMine()) {
			TargetEnemy.AddTargetingAmmunitions (this);
		}
	}

	private void LaunchFly (Car _shooter, Transform _target)
	{
		if (_target != null) {
			targetHitPoint = _target.FindChild ("hit_point");
			TargetEnemy = _target.GetComponentInChildren <Car> ();
		} else {
			Debug.LogError ("Lack target");
			return;
		}
		if (targetHitPoint == null) {
			targetHitPoint = _target;
		}
		FlyHorizontalSpeed = 80;
		FlyDuration = 9999;
		angleDodge = 0;
		timeToReachHighestPos = 0f;
		firstVerticalVelocity = 0;
		currentVerticalVelocity = firstVerticalVelocity;
		// The path starts from the shooter's checkpoint and ends at the target's.
		startCheckPointIndex = _shooter.CurrentCheckPointTranform.ShooterIndex;
		CalculateJumpingPath ();
		if (jumpingPath.Count > 0) {
			Destination = jumpingPath [0];
		}
	}
	
	private void CalculateJumpingPath ()
	{
		jumpingPath = new List<Vector3>();
		if (TargetEnemy == null) {
			Debug.LogError("TargetEnemy is null");
		}
		// This is the target's checkpoint, not the shooter's.
		Checkpoint _shooterCheckPoint = TargetEnemy.CurrentCheckPointTranform;
		if (startCheckPointIndex < _shooterCheckPoint.OfficialIndex) {
			bool _isAdd = false;
			// Every other checkpoint is taken, raised one unit: a start of 3 and a target of 10
			// add CheckPointPoses 5, 7 and 9.
			for (int i = startCheckPointIndex + 2; i <= _shooterCheckPoint.OfficialIndex; i++) {
				if (_isAdd) {
					jumpingPath.Add (TrackManager.CheckPointPoses [i - 1] + Vector3.up * 1f);
				}
				_isAdd = !_isAdd;
			}
		} else if (startCheckPointIndex > _shooterCheckPoint.OfficialIndex) {
			// When the target's index is lower, the path runs to the end of the checkpoint array
			// and wraps to index 0, with the toggle carrying across so the alternation continues.
			// Equal indices leave the path empty.
			bool _isAdd = false;
			for (int i = startCheckPointIndex + 2; i < TrackManager.checkPointTransforms.Length; i++) {
				if (_isAdd) {
					jumpingPath.Add (TrackManager.CheckPointPoses [i - 1] + Vector3.up * 1f);
				}
				_isAdd = !_isAdd;
			}
			for (int i = 1; i <= _shooterCheckPoint.OfficialIndex; i++) {
				if (_isAdd) {
					jumpingPath.Add (TrackManager.CheckPointPoses [i - 1] + Vector3.up * 1f);
				}
				_isAdd = !_isAdd;
			}
		}
		// Kept so Flying can tell how far the target has moved since this path was built.
		targetCheckPointIndex = TargetEnemy.CurrentCheckPointTranform.OfficialIndex;
	}
	
	private void StartFlyUp ()
	{
		// Hop time is the ground distance over the speed, and the upward speed puts the apex at
		// half that time: 40 units gives 0.5 s, an upward speed of 25 and a peak at 0.25 s.
		timeToTravelToNextPoint = (Destination - myTransform.position).magnitude / FlyHorizontalSpeed;
		firstVerticalVelocity = (timeToTravelToNextPoint / 2) * gravityForce;
		currentVerticalVelocity = firstVerticalVelocity;
		isFlyingUp = true;
		timeSinceStartFlyingUp = 0;
	}
	
	private void StartFlyDown ()
	{
		isFlyingUp = false;
		timeSinceStartFlyingDown = 0;
	}

	protected override void Flying (float _deltaTime)
	{
		// After a network hit the base flight takes over entirely.
		if (IsNetworkHit) {
			base.Flying (_deltaTime);
			return;
		}
		Vector3 _verticalMovement = Vector3.zero;
		if (HasVerticalMovement
		    && !isLastFlyPart
		    ) {
			if (isFlyingUp) {
				timeSinceStartFlyingUp += _deltaTime;
				currentVerticalVelocity = firstVerticalVelocity - gravityForce * timeSinceStartFlyingUp;
				// At half the hop time the ball starts to fall. If no path points remain, the last
				// part is flown with no vertical movement.
				if (timeSinceStartFlyingUp >= timeToTravelToNextPoint / 2) {
					if (jumpingPath.Count == 0) {
						isLastFlyPart = true;
					}
					StartFlyDown ();
				}
				_verticalMovement = Vector3.up * currentVerticalVelocity * _deltaTime;
			} else {
				timeSinceStartFlyingDown += _deltaTime;
				float _lastVerticalSpeed = currentVerticalVelocity;
				currentVerticalVelocity = gravityForce * timeSinceStartFlyingDown;
				float _timeToReachLastTarget = (lastTargetPos - base.transform.position).magnitude / FlyHorizontalSpeed;
				float _verticalPosWhenArrive = myTransform.position.y - _timeToReachLastTarget * currentVerticalVelocity;
				// If falling at the new speed would bring the ball below the target's height
				// before it arrives, the previous speed is kept.
				if (_verticalPosWhenArrive < lastTargetPos.y) {
					currentVerticalVelocity = _lastVerticalSpeed;
				}
				_verticalMovement = Vector3.down * currentVerticalVelocity * _deltaTime;
			}
		}
		if (TargetEnemy != null)
		{
			// A dying, dead or disconnected target, or none at all, ends the flight.
			if (TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected)
			{
				StartedFlying = false;
				EffectManager.Hide(gameObject, 0);
			}
		}
		else if (TargetEnemy == null)
		{
			StartedFlying = false;
			EffectManager.Hide(gameObject, 0);
		}
		
		if (StartedFlying)
		{
			UpdateLastTargetPos ();
			FlyHozirontalDirection = lastTargetPos - base.transform.position;
			if (!isLastFlyPart)
			{
				// The direction stays on the ground plane except on the last part, where the ball
				// flies straight at the target.
				FlyHozirontalDirection -= Vector3.up * FlyHozirontalDirection.y;
			}
			Utility.SmoothLookAt (20, lastTargetPos, base.transform);
			MissTarget ();
			// A squared distance under 2, about 1.4 units, counts as arriving at the current
			// point.
			if (FlyHozirontalDirection.sqrMagnitude >= 2){
				FlyHozirontalDirection = FlyHozirontalDirection.normalized;
				lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime + _verticalMovement;
				base.transform.position += lastFrameFlyDirection;
			} else {
				if (jumpingPath.Count > 0){
					jumpingPath.RemoveAt(0);
				}
				if (jumpingPath.Count > 0) {
					// Snaps to the reached point so the next hop starts exactly there.
					myTransform.position = Destination;
					Destination = jumpingPath [0];
					StartFlyUp ();

					// With 15 or fewer points left the target is warned, at 0.2 s per point: 10
					// points left gives 2 s.
					if (jumpingPath.Count <= 15) {
						CheckNearTarget (jumpingPath.Count * 0.2f);
					}
				} else if (IsSeparatedCheckPoint (targetCheckPointIndex, TargetEnemy.CurrentCheckPointTranform.OfficialIndex)
				           || IsNetworkHit
				           ) {
					// The target has moved far from the checkpoint the path ended at, so a new
					// path is built from there.
					startCheckPointIndex = targetCheckPointIndex;
					CalculateJumpingPath ();
					if (jumpingPath.Count > 0) {
						Destination = jumpingPath [0];
					}
					StartFlyUp ();
				} else {
					// The path is used up near the target: warn it, then hop straight at the car
					// on the owning side, while other clients keep rebuilding the path.
					CheckNearTarget (0.2f);
					if (!PhotonNetwork.connected || Shooter.IsMyNetwork() || IsNetworkHit) {
						Destination = TargetEnemy.carTransform.position;
						StartFlyUp ();
					} else if (!IsNetworkHit) {
						CalculateJumpingPath ();
						if (jumpingPath.Count > 0) {
							Destination = jumpingPath [0];
						}
						StartFlyUp ();
					}
				}
			}
			// The ball grows by one unit of scale per second until it reaches normalSize.
			if (myTransform.localScale.x < normalSize.x)
			{
				myTransform.localScale += Vector3.one * _deltaTime;
				if (myTransform.localScale.x > normalSize.x)
				{
					myTransform.localScale = normalSize;
				}
			}
		}
	}
	
	public override float GetIncomingCountdown (Car checkingTarget)
	{
		// Counts 0.2 s per unit of distance: 50 units reads as 10.
		return (checkingTarget.carTransform.position - myTransform.position).magnitude * 0.2f;
	}
	
	private void CheckNearTarget (float comingCountdown)
	{
	
		// Marks the target as targeted unless the ball was reflected, which MissTarget needs
		// before it can offer a dodge; the countdown is passed to the car either way.
		if (!TargetEnemy.HaveTargeted
		    && isReflected == false
		    ) {
			TargetEnemy.HaveTargeted = true;
		}
		TargetEnemy.OnIncomingAmmunition (comingCountdown);
	}
	
	private bool IsSeparatedCheckPoint (int firstIndex, int secondIndex)
	{
		// With 30 checkpoints, a gap of 3 is near, a gap of 27 is near across the wrap because it
		// is at least 26, and a gap of 10 is separated.
		if (Mathf.Abs (secondIndex - firstIndex) < 5) {
			return false;
		}
		if (Mathf.Abs (secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length - 4) {
			return false;
		}
		
		return true;
	}

	protected override void UpdateLastTargetPos ()
	{
		// Path points come first; once the path is empty, the base target position is tracked only
		// on the owning side.
		if (jumpingPath.Count == 0) {
			if (!PhotonNetwork.connected || Shooter._networkView.isMine || IsNetworkHit) {
				base.UpdateLastTargetPos ();
			}
		} else {
			lastTargetPos = jumpingPath [0];
		}
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget)
	{
		myTransform.localScale = normalSize;
		hittedTarget.RemoveTargetingAmmunitions (this);
		GamePresentation.staticScript.HideDodge ();
		isStartDodge = false;
		
		GameObject smoke = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		smoke.transform.parent = hittedTarget.carTransform;
		// Without multiTarget the ball is done. With it, the flag is cleared so only one extra
		// target follows, and the ball relaunches from the hit car toward the car ahead; LaunchFly
		// replaces Destination when its path has points.
		if (!multiTarget) {
			EffectManager.HideImmediately (gameObject);
		} else {
			multiTarget = false;
			Vector3 _myForward = hittedTarget.carTransform.forward;
			Destination = gameObject.transform.position + SourceSkill.Range * _myForward;
			LaunchFly (hittedTarget, GameModel.GetAheadCar (hittedTarget).carTransform);
		}

		if (GameModel.PlayerCar != null) {
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f) {
				SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
			}
		}
	}
	
	protected override void HitTarget (Car hittedTarget)
	{
		// A hit on the local car after its prompt opened, outside the tutorial, resets this map's
		// dodge-success count.
		if (isStartDodge && hittedTarget.IsMine()&&!GameModel.IsInGameTutorial)
		{
			GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID] = 0;
		}
		hittedTarget.OnAssBackHit();
		if (!hittedTarget.HasBlockAssBack)
		{
			base.HitTarget (hittedTarget);
			SourceSkill.OnHitEffect (hittedTarget, this.NetworkUniqueID);
		}
		else{
			SourceSkill.OnBeBlockedAmmo (hittedTarget, this.NetworkUniqueID);
		}
	}
	
	protected override void Reflect (Car hittedTarget)
	{
		// Init restarts the flight toward the shooter's car and clears isReflected, so the flag
		// must be set after it.
		Target = Shooter.carTransform;
		Init ();
		isReflected = true;
		if (GameModel.PlayerCar != null) {
			// 2500 is 50 units squared, so the reflect animation plays only near the player car.
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500f) {
				ReflectAnimate (hittedTarget);
			}
		}
	}
	
	#region dodge process
	private bool CheckCanMissTarget ()
	{
		if (TargetEnemy.HaveTargeted) {
			return true;
		}
		return false;
	}
	
	private void MissTarget ()
	{
		if (CheckCanMissTarget ()) {
			// The local player gets a prompt within 120 units, and a remote human player is told
			// over the network within 240 units; isStartDodge stops either from repeating.
			if (!NetworkControllerManager.HaveConnected()
			    ||(NetworkControllerManager.HaveConnected () && TargetEnemy.IsMine())
			    ) {
				if (Vector3.Distance (myTransform.position, TargetEnemy.carTransform.position) < 120f
				    && TargetEnemy.IsMine ()
				    && !isStartDodge
				    ) {
					GamePresentation.staticScript.LaunchDodge (DodgeProcess, LeftRightTest.AngleDir (myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up), this.NetworkUniqueID);
					isStartDodge = true;
				}
			} else if (NetworkControllerManager.HaveConnected ()
			        && TargetEnemy.isNetworkPlayer
			        && !TargetEnemy.IsAIOnNetwork ()
			        && Vector3.Distance (myTransform.position, TargetEnemy.carTransform.position) < 240f
			        && !isStartDodge
			          ) {
				Debug.LogError("Remove after done");
				NetworkControllerManager.NotifyLaunchDodge (NetworkUniqueID, TargetEnemy._networkView.viewID, (int)(LeftRightTest.AngleDir (myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up)));
				isStartDodge = true;
			}
		}
	}



	public override void LaunchDodgeForMultiplay (float _angleDodge)
	{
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
		// Clears the car's record of this ball and its targeted flag before the burst is shown and
		// the ball is hidden.
		TargetEnemy.RemoveTargetingAmmunitions (this);
		TargetEnemy.HaveTargeted = false;
		StartedFlying = false;
		FlyDuration = 0;
		
		GameObject smoke = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, myTransform.position + 0.5f * Vector3.up, 0.5f);
		if (GameModel.PlayerCar != null) {
			if ((smoke.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600f) {
				SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0, smoke.transform);
			}
		}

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
