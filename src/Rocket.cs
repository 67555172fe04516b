/*
 * Homing rocket that steers toward its target and must arrive by the end of FlyDuration. Init
 * registers it with a target car that IsMine, and ReachTargetAnimate unregisters it. Unless the
 * hit came over the network, Flying turns the horizontal direction toward the last target position
 * and sets the speed needed to close the gap in the time left. A car with either block flag takes
 * no damage and the block is reported instead.
 */
using UnityEngine;

public class Rocket : BaseAmmunition {
	private float timeSinceStartedFly;
	public Vector3 flyDirection;
	public float moveSpeed;
	
	public override void Init () {
		delay = 0;
		HasVerticalMovement = false;
		StartedFlying = false;
		FlyDuration = 0.4f;
		hittedCharacters.Clear();
		isDampedTurning = true;
		turnSpeed = 20;
		isHomingFly = true;
		base.Init();
		if (TargetEnemy != null && TargetEnemy.IsMine()){
			TargetEnemy.AddTargetingAmmunitions(this);
		}
	}
	
	protected override void Flying(float _deltaTime)
	{
		if (IsNetworkHit){
			base.Flying(_deltaTime);
			return;
		}

			
		Vector3 vert = Vector3.zero;
		float remainDistance = 0;
		
		if (IsRequireTargetObject)	{
			if (TargetEnemy != null){
				// A dying, dead, disconnected or missing target stops the flight and hides the
				// rocket immediately.
				if(TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected){
					if(TargetEnemy.HaveTargeted){
						TargetEnemy.HaveTargeted = false;
					}
					
					StartedFlying = false;
					EffectManager.Hide(gameObject, 0);

				}
			}else if(TargetEnemy == null){
				StartedFlying = false;
				EffectManager.Hide(gameObject, 0);
			}
			
			UpdateLastTargetPos();
			remainDistance = (lastTargetPos - myTransform.position).sqrMagnitude;
			
			if (!isDampedTurning) {
				FlyHozirontalDirection =  (lastTargetPos - myTransform.position);
			} else {
				Vector3 desiredHozirontalVector = lastTargetPos - myTransform.position;
				float angle = Vector3.Angle(FlyHozirontalDirection, desiredHozirontalVector);
				// Lerp factor is turnSpeed/angle*dt: at 40 degrees, speed 20 and 0.02-second
				// frames it moves 1% toward the target direction; an angle of 0 gives infinity,
				// which Min caps at 1.
				FlyHozirontalDirection = Vector3.Lerp(FlyHozirontalDirection, desiredHozirontalVector, Mathf.Min(1, turnSpeed/angle*_deltaTime));
			}
			
			// Speed that covers the direction vector's length in the time left: 8 units with 0.4
			// seconds left is 20 units per second, rising as FlyDuration counts down.
			FlyHorizontalSpeed = FlyHozirontalDirection.magnitude / FlyDuration;
		}else{
			remainDistance = (Destination - myTransform.position).sqrMagnitude;
		}
		
		// remainDistance is squared, so flight ends within about 0.71 units, where FlyDuration is
		// zeroed.
		if( remainDistance >= 0.5f ) {
			FlyHozirontalDirection = FlyHozirontalDirection.normalized;
			float ahorizontalSpeed = FlyHorizontalSpeed * _deltaTime;
			
			lastFrameFlyDirection = FlyHozirontalDirection * ahorizontalSpeed + vert;
			if(!isHomingFly) {
				myTransform.position += lastFrameFlyDirection;
			} else {
				// Homing rockets advance along their own forward axis, which SmoothLookAt then
				// turns toward the step direction.
				myTransform.position += myTransform.forward * lastFrameFlyDirection.magnitude;
			}
				
			FlyDuration -= _deltaTime;
			
			Utility.SmoothLookAt(turnSpeed, myTransform.position + lastFrameFlyDirection, myTransform);
		} else {
			FlyDuration = 0;
		}
	}
	
	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		if(TargetEnemy != null && TargetEnemy.IsMine()){
			TargetEnemy.RemoveTargetingAmmunitions(this);
		}
		if (!hittedTarget.HasBlockRockets) {
			transform.position -= transform.forward - Vector3.up * 0.1f;
			GameObject tempObj = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
			tempObj.transform.parent = hittedTarget.carTransform;
		}
		EffectManager.HideImmediately(gameObject);
		
		if (GameModel.PlayerCar != null && (hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}
	}
	
	protected override void HitTarget(Car hittedTarget) {
		hittedTarget.OnRocketsHit();
		hittedTarget.OnAssBackHit();
		// Both notifications run before the block flags are read.
		if (!hittedTarget.HasBlockRockets && !hittedTarget.HasBlockAssBack) {
			base.HitTarget(hittedTarget);
			SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID);
		}else{
			SourceSkill.OnBeBlockedAmmo(hittedTarget, NetworkUniqueID);
		}
	}
	
	public override void DirectAmmoToTarget (Car victim, float duration) {
		base.DirectAmmoToTarget (victim, duration);
		
		IsRequireTargetObject = true;
		TargetEnemy = victim;
		FlyDuration = duration;
		InitTarget();
	}
}
