/*
 * Beam ammunition that burns each car at most once per shot: first contact attaches a burn effect,
 * adds a 3.5-second ailment and records the car. After DirectAmmoToTarget, _Update swings the
 * shooter's turret toward the victim over the given duration, then burns that victim and reverts
 * the turret.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Laser : BaseAmmunition {
	private float revertSpeed = 60f;
	
	private bool _isAutoDirecting = false;
	private Car networkVictim;
	private float networkDirectDuration;
	
	/// <summary>
	/// Cars already burned by this shot; both ReachTargetAnimate and HitTarget skip any car in it.
	/// </summary>
	private List<Car> affectedCarList = new List<Car>();
	
	private bool IsAutoDirecting{
		set{ this._isAutoDirecting = value; }
		get{ return _isAutoDirecting; }
	}
	
	public override void Init () {
		affectedCarList = new List<Car>();
		hittedCharacters.Clear();
		IsAutoDirecting = false;
		networkVictim = null;
		networkDirectDuration = 0;
	}
	
	protected override void ReachTargetAnimate(Car hittedTarget){
		if (!affectedCarList.Contains(hittedTarget)) {
			GameObject tempObj = EffectManager.ShowEffect(GraphicalEffect.LazeBurn, hittedTarget.carTransform.position + 0.5f * Vector3.up, 10f);
			tempObj.transform.parent = hittedTarget.carTransform;
			affectedCarList.Add(hittedTarget);
			
			Ailment ailment = new Ailment(23);
			ailment.EffectDuration = 3.5f;
			hittedTarget.AddAilment(ailment);
		}
	}
	
	protected override void HitTarget(Car hittedTarget) {
		if (!affectedCarList.Contains(hittedTarget)) {
			SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID, TypeAmmo.Normal);
		}
	}
	
	protected override void StartFly() {
		hittedCharacters.Clear();
		if (IsRequireTargetObject) {
			// With a required target the beam flies only when a hit point exists, starting one
			// unit ahead; otherwise it is hidden after 0.2 seconds.
			if (targetHitPoint != null){
				transform.position += transform.forward;
				StartedFlying = true;
			} else {
				EffectManager.Hide(gameObject, 0.2f);
			}
		}else{
			StartedFlying = true;
		}
	}
	protected override void _Update(float _deltaTime)
	{
		base._Update(_deltaTime);
		if (IsAutoDirecting) {
			AutoDirecting(_deltaTime);
		}
	}
	
	private void AutoDirecting(float _deltaTime){
		float angleFromMyCarToEnemy = Vector3.Angle(myTransform.forward, networkVictim.carTransform.position - myTransform.position);
		// Spreads the remaining angle evenly over the remaining time: 30 degrees with 0.5 seconds
		// left and a 0.02-second frame turns 1.2 degrees.
		float angle = angleFromMyCarToEnemy/networkDirectDuration * _deltaTime;
		float angleLR = LeftRightTest.AngleDir(myTransform.forward, networkVictim.carTransform.position - myTransform.position, Shooter.carTransform.up);
		if (angleLR > 0) {
			Shooter.RotateTurret(angle);
		}else{
			Shooter.RotateTurret(-angle);
		}
		
		networkDirectDuration -= _deltaTime;
		// When time runs out the turret is turned the rest of the way, the victim is burned and
		// the turret is reverted.
		if (networkDirectDuration <= 0) {
			Shooter.RotateTurret(angleFromMyCarToEnemy * angleLR);
			IsAutoDirecting = false;
			ReachTargetAnimate(networkVictim);
			Shooter.RevertTurret();
		}
	}
	
	public override void DirectAmmoToTarget (Car victim, float duration) {
		base.DirectAmmoToTarget (victim, duration);
		networkDirectDuration = duration;
		networkVictim = victim;
		IsAutoDirecting = true;
	}
}
