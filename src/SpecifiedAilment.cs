/*
 * Defines the per-number behaviour behind Ailment: the base class gives empty virtual hooks, and
 * each subclass overrides only what it needs, reaching the car through parent.unit. Most
 * add/remove pairs undo each other, changing speed, throttle or engine values by
 * PowerParameters[0] and reversing them on removal. The spinning scripts cache the car transform
 * in OnAddAilment and rotate it in Update, so they depend on the add hook running first.
 */
using UnityEngine;

public class SpecifiedAilment {
	/// <summary>
	/// Set by Ailment.SetAilment before Init; every hook reads the car, attacker, parameters and
	/// duration through it.
	/// </summary>
	public Ailment parent;

	public SpecifiedAilment(){}
	
	public virtual void Init(){}
	public virtual void Update(float _deltaTime){}	
	public virtual void OnAddAilment(){}
	public virtual void OnRemoveAilment(){}
	public virtual void OnProvoked(){}
	public virtual void OnDying(){}
	public virtual void OnDodge(){}
}

//Ailments ---------------------
public class SpinningAilment : SpecifiedAilment{
	Transform carTransform;
	
	public override void OnAddAilment(){
		carTransform = parent.unit.gameObject.transform;
	}
	
	public override void Update(float _deltaTime){
		carTransform.RotateAround(carTransform.up, 10 * _deltaTime);
	}
}

//burning
public class BurnAilment : SpecifiedAilment{
	float timeSinceLastUpdate = 0;
	float damagePerSecond = 1;
	float updateInterval = 0.5f;
	
	/// <summary>
	/// Accumulates frame time and deals one tick per 0.5 seconds of damagePerSecond times the
	/// interval, 0.5 each, so 1 per second; subtracting the interval keeps the remainder, e.g. 0.3
	/// + 0.3 gives a tick and leaves 0.1.
	/// </summary>
	public override void Update(float _deltaTime){
		if (timeSinceLastUpdate < updateInterval){
			timeSinceLastUpdate += _deltaTime;
			if (timeSinceLastUpdate >= updateInterval){
				timeSinceLastUpdate -= updateInterval;
				parent.unit.InflictDamage(damagePerSecond * updateInterval);
				parent.unit.lastAttacker = parent.Attacker;
				if (parent.unit.IsDied || parent.unit.IsDying){
					if (parent.Attacker != null){
						GamePresentation.staticScript.AddNotifications(parent.Attacker.carName + " has burned " + parent.unit.carName + " to death",true);
						parent.Attacker.ProcessKilledEnemy(parent.sourceForm);
					}
					else{
						GamePresentation.staticScript.AddNotifications(parent.unit.carName +" has been burned to death",true);
					}
						
					// Setting the timer to 1 keeps the outer check false from then on, so the
					// death is reported and credited only once.
					timeSinceLastUpdate = 1;
				}
			}
		}
	}
}

//stun
public class HalvedSpeedAilment : SpecifiedAilment{
	public override void OnAddAilment(){
		base.OnAddAilment();
		parent.unit.CurrentSpeed /= 2;
		parent.unit.StopCar();
		// Strips any speed boost (number 5); walking backwards keeps indices valid if removal
		// shrinks ailmentList.
		for (int i = parent.unit.ailmentList.Count-1 ; i>=0 ; i--){
			if(parent.unit.ailmentList[i].ailmentNumber == 5)
				parent.unit.RemoveAilment(parent.unit.ailmentList[i]);
		}
	}
	
	public override void OnRemoveAilment(){
		base.OnRemoveAilment();
		// Control is retaken only once no stun remains, the car belongs to this client and a
		// network connection exists.
		if (!parent.unit.IsStunned() && parent.unit.IsMyNetwork() && NetworkControllerManager.HaveConnected())
			NetworkControllerManager.RetakeControl(parent.unit._networkView.viewID); 
	}
}

//freeze
public class FreezeAilment : SpecifiedAilment{
	
	GameObject fxObj;
	
	public override void OnAddAilment(){
		parent.unit.CurrentSpeed = 0;
		parent.unit.StopCar();
		// The effect lasts EffectDuration and is parented to the car so it follows it.
		fxObj = EffectManager.ShowEffect(GraphicalEffect.Freeze, parent.unit.carTransform.position, parent.EffectDuration);
		fxObj.transform.parent = parent.unit.carTransform;
	}
	
	public override void OnRemoveAilment(){
		base.OnRemoveAilment();
		if (!parent.unit.IsStunned() && parent.unit.IsMyNetwork() && NetworkControllerManager.HaveConnected())
			NetworkControllerManager.RetakeControl(parent.unit._networkView.viewID); 
	}
}
//speedboost
public class SpeedBoostAilment : SpecifiedAilment{
	bool hasVisualEffect = false;
	/// <summary>
	/// Stores the engine force added, so removal subtracts the same amount even if MaxEngineForce
	/// changes; e.g. 200 with a parameter of 50 gives 200 * 150 / 100 = 300.
	/// </summary>
	float boostedAmount = 0;
	
	GameObject speedBoostSoundObj;
	
	public override void OnAddAilment(){
		if (parent.unit.IsMine()){
			if (speedBoostSoundObj == null)
			{
				speedBoostSoundObj = new GameObject("SpeedBoostObj");
			}
			
			SoundManager.PlayClipEnum(SoundClipEnum.speed_boost_start, 0f, speedBoostSoundObj.transform);
		}
		
		parent.unit.ModifierMaxSpeed += parent.PowerParameters[0];
		boostedAmount = parent.unit.MaxEngineForce * (parent.PowerParameters[0] + 100)/100f;
		parent.unit._maxEngineForce += boostedAmount;
		
		// Only cars with a PlayerController widen the view to 80; hasVisualEffect makes removal
		// restore 60 only for them.
		if (parent.unit.transform.GetComponent<PlayerController>() != null){
			hasVisualEffect = true;
			CameraControl.SmoothChangeFOV( 80 );
		}
	}
	
	public override void OnRemoveAilment(){
		parent.unit.ModifierMaxSpeed -= parent.PowerParameters[0];
		parent.unit._maxEngineForce -= boostedAmount;
		boostedAmount = 0;
		
		if (hasVisualEffect){
			CameraControl.SmoothChangeFOV( 60 );	
		}
	}
}

public class SpeedReductionAilment : SpecifiedAilment{
	public override void Init(){
		parent.NumberOfStacks = 1;
	}
	public override void OnAddAilment(){
		// Lowers max speed by PowerParameters[0] and removal adds it back, so a matched pair nets
		// zero if the parameter is left unchanged.
		parent.unit.ModifierMaxSpeed -= parent.PowerParameters[0];
	}
	public override void OnRemoveAilment(){
		parent.unit.ModifierMaxSpeed += parent.PowerParameters[0];
	}
}
//debuff
public class ThrottleReductionAilment : SpecifiedAilment{
	public override void Init(){
		parent.NumberOfStacks = 1;
	}
	public override void OnAddAilment(){
		parent.unit.ExtraThrottleForce -= parent.PowerParameters[0];
	}
	
	public override void OnRemoveAilment(){
		parent.unit.ExtraThrottleForce += parent.PowerParameters[0];
	}
}

public class ReserveControlAilment : SpecifiedAilment{
	public override void Init(){
		parent.NumberOfStacks = 1;
	}
	public override void OnAddAilment(){
		parent.unit.ReserveControl = true;
	}
	
	public override void OnRemoveAilment(){
		parent.unit.ReserveControl = false;
	}
}

//Dodge
public class DodgeSpinAilment : SpecifiedAilment{
	Transform carTransform;
	
	public override void OnAddAilment(){
		carTransform = parent.unit.gameObject.transform;
	}
	
	public override void Update(float _deltaTime){
		// Spin rate comes from PowerParameters[0], scaled by frame time.
		carTransform.RotateAround(carTransform.up, parent.PowerParameters[0] * _deltaTime);
	}
	
	public override void OnRemoveAilment(){
		parent.unit.WasActiveDodge = false;
	}
}
/// <summary>
/// Keeps the empty base hooks, so only Ailment's duration and provoke countdowns affect it.
/// </summary>
public class PassiveAilment : SpecifiedAilment{

}

public class SpinResetAilment : SpecifiedAilment{
	Transform carTransform;
	
	public override void OnAddAilment(){
		carTransform = parent.unit.gameObject.transform;
	}
	
	public override void Update(float _deltaTime){
		carTransform.RotateAround(carTransform.up, 10 * _deltaTime);
	}
	
	public override void OnRemoveAilment(){
		// Zeroes local position and rotation when the ailment ends, undoing the spin relative to
		// the parent transform.
		carTransform.localPosition = Vector3.zero;
		carTransform.localEulerAngles = Vector3.zero;
	}
}

public class IdleAilment : SpecifiedAilment{

}

//blind
public class BlindAilment : SpecifiedAilment{
	float effectDurationBlind = 0;
	float timeEndBlind = 2.0f;
	float blindDelay = 1.0f;
	
	public override void OnAddAilment(){
		blindDelay = 1.0f;
		// Set for any car this ailment is added to, unlike the drawing flags, which only the
		// player car touches.
		GamePresentation.BlindCountDown = 5;
	}
	
	public override void Update(float _deltaTime){
		if (blindDelay > 0){
			blindDelay -= _deltaTime;
			// After a 1 second delay, and only for the player's car, the screen goes fully blind;
			// by now Ailment.Update has counted EffectDuration down, so the blind ends close to
			// the ailment.
			if (blindDelay <= 0 && parent.unit == GameModel.PlayerCar){
				effectDurationBlind = parent.EffectDuration;
				GamePresentation.staticScript.AddNotifications("BLINDED",true,Color.red,true);
				GamePresentation.HasDrawBlind = true;
				GamePresentation.PowerBlindValue = 1;
			}
		}
		
		if (effectDurationBlind > 0){
			effectDurationBlind -=_deltaTime;
			// In the last 2 seconds the strength fades linearly, e.g. 1 second left gives 1 / 2 =
			// 0.5.
			if (effectDurationBlind <= timeEndBlind){
				GamePresentation.PowerBlindValue = effectDurationBlind/timeEndBlind;
			}
		}
	}
	
	public override void OnRemoveAilment(){
		if (parent.unit == GameModel.PlayerCar){
			GamePresentation.HasDrawBlind = false;
			GamePresentation.PowerBlindValue = 1;
		}
	}
}
