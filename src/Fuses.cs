/*
 * Carrier for two land mines that never flies and cannot be reflected. When it reaches a car other
 * than its shooter, it passes that car to both mines and hides itself. It also hides as soon as
 * either mine is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fuses: BaseAmmunition
{
    public LandMine landMineLeft;
    public LandMine landMineRight;
    public override void Init()
    {
        // Base.Init runs first, so the flags set after it override whatever the base assigns.
        base.Init();

        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        StartedFlying = false;
        cantBeReflected = true;
    }


    protected override void _Update(float _deltaTime)
    {
        // The base _Update is not called, so this check is the only work done on each update.
        if (landMineLeft.hadActived || landMineRight.hadActived)
        {
            EffectManager.HideImmediately(this.gameObject);
        }
    }
    protected override void ReachTargetAnimate(Car hittedTarget)
	{
        // Reaching the shooter's own car is ignored, and the mines stay untouched.
        if (hittedTarget == Shooter) return;
        List<Car> cars = new List<Car>();
        cars.Add(GameModel.PlayerCar);
        cars.AddRange(GameModel.LivingAICars);
        cars.Remove(Shooter);
        landMineLeft.OnReachedTarget(hittedTarget);
        landMineRight.OnReachedTarget(hittedTarget);
        EffectManager.HideImmediately(this.gameObject);
    }
}
