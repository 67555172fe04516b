/*
 * Applies a skill's hit effect to cars touched by a breath attached to its shooter, each car at
 * most once per Init. affectedCarList records the cars already handled, which also limits the
 * frozen sound to one play per car.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBreath : BaseAmmunition {

	private List<Car> affectedCarList = new List<Car>();
	
	public override void Init ()
	{
		base.Init ();
		AttachToShooter = true;
		affectedCarList = new List<Car>();
	}

	#region update

	protected override void _Update (float _deltaTime)
	{
		base._Update (_deltaTime);
	}

	#endregion

	protected override void ReachTargetAnimate (Car hittedTarget)
	{
		if (hittedTarget == null)
		{
			return;
		}
		if (!affectedCarList.Contains(hittedTarget))
		{
			if (GameModel.PlayerCar != null) {
				// 2500 is 50 units squared, so only cars near the player car make the sound.
				if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500f) {
					SoundManager.PlayClipEnum (SoundClipEnum.frozen, 0, hittedTarget.carTransform);
				}
			}
			affectedCarList.Add(hittedTarget);
		}
	}
	
	protected override void HitTarget (Car hittedTarget)
	{
		if (hittedTarget == null)
		{
			return;
		}
		if (!affectedCarList.Contains(hittedTarget))
		{
			SourceSkill.OnHitEffect (hittedTarget, this.NetworkUniqueID);
		}
	}
	
}
