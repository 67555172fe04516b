/*
 * Homing laser that rides on its target: each update pins it one unit above Target (0.3 for car
 * number 5, 0.5 higher when a global shot meets a car that blocks global abilities) and keeps it
 * upright. On arrival, a non-global shot, or a global one the car blocks neither as global nor as
 * rocket, attaches a burn effect, parents itself to the car and adds a 3.5-second ailment.
 */
using UnityEngine;

public class LaserHoming : BaseAmmunition {
	private float timeSinceStartedFly;
	public Vector3 flyDirection;
	public float moveSpeed;
	public bool isGlobal = false;
	
	public override void Init () {
		HasVerticalMovement = false;
		StartedFlying = false;
		FlyDuration = 0.4f;
		hittedCharacters.Clear();
		delay = 0.1f;
		stopFlyCountdown = 0.01f;
		base.Init();
	}
	
	protected override void _Update (float _deltaTime)
	{
		base._Update(_deltaTime);
		
		timeSinceStartedFly += _deltaTime;
		myTransform.position = Target.position + Vector3.up;
		if (TargetEnemy.carNumber == 5) {
			myTransform.position = Target.position + 0.3f * Vector3.up;
		}
		if (isGlobal && TargetEnemy.HasBlockGlobalAbility){
			myTransform.position += Vector3.up * 0.5f;
		}
		myTransform.up = Vector3.up;
	}
	
	protected override void ReachTargetAnimate(Car hittedTarget) {
		if (!isGlobal || (!hittedTarget.HasBlockGlobalAbility && !hittedTarget.HasBlockRockets)) {
			Vector3 pos = hittedTarget.carTransform.position + 0.5f * Vector3.up;
			if (hittedTarget.carNumber == 5) {
				pos = hittedTarget.carTransform.position + 0.3f * Vector3.up;
			}
			GameObject tempObj = EffectManager.ShowEffect(GraphicalEffect.LazeBurn, pos, 10f);
			tempObj.transform.parent = hittedTarget.carTransform;
			myTransform.parent = hittedTarget.carTransform;
			
			Ailment ailment = new Ailment(23);
			ailment.EffectDuration = 3.5f;
			hittedTarget.AddAilment(ailment);
		}
		
		// The sound plays within 100 units of the player car whether or not the shot was blocked.
		if (GameModel.PlayerCar != null && (hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
			SoundManager.PlayClipEnum(SoundClipEnum.ammoLaser, 0, hittedTarget.carTransform);
		}
	}
	protected override void HitTarget(Car hittedTarget) {
		if (isGlobal) {
			bool HasPetExtraSlot = false;
			// Both notifications run before the block flags are read; the out value is not used.
			hittedTarget.OnGlobalHit(out HasPetExtraSlot);
			hittedTarget.OnRocketsHit();
			if (!hittedTarget.HasBlockGlobalAbility && !hittedTarget.HasBlockRockets) {
				SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID, TypeAmmo.Global);
			}else{
				SourceSkill.OnBeBlockedAmmo(hittedTarget, NetworkUniqueID);
			}
		}else{
			SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID, TypeAmmo.Homing);
		}
	}
}
