/*
 * Short-lived projectile with a 0.4 second flight that grows to a scale of 2 while flying. On
 * reaching its car it shows an explosion at that car, hides itself and plays a sound if the player
 * is within 100 units. The hit deals base damage and reports to SourceSkill unless the car blocks.
 * DirectAmmoToTarget switches it to a targeted flight.
 */
using UnityEngine;

public class CannonBall : BaseAmmunition
{
    //movement controller
    float timeSinceStartedFly;
    public Vector3 flyDirection;
    Vector3 normalSize = new Vector3(2f, 2f, 2f);

    public override void Init()
    {
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        FlyDuration = 0.4f;
        StartedFlying = false;
        base.Init();
    }

    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        timeSinceStartedFly += _deltaTime;
        if (StartedFlying)
        {
            // Grows 5 per second on every axis, and any overshoot past x = 2 is clamped to (2, 2,
            // 2).
            if (myTransform.localScale.x < normalSize.x)
            {
                myTransform.localScale += 5f * _deltaTime * Vector3.one;
                if (myTransform.localScale.x > normalSize.x) myTransform.localScale = normalSize;
            }
        }
    }

    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        myTransform.localScale = normalSize;
        // The effect is placed at the hit car rather than at the projectile.
        GameObject explosionFX = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position, 0.5f);
        EffectManager.HideImmediately(this.gameObject);
        if (GameModel.PlayerCar != null)
        {
            // The sound is attached to the car's transform, so hiding the projectile just before
            // does not cut it.
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (100*100))
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
        }
    }

    protected override void HitTarget(Car hittedTarget)
    {
        // OnAssBackHit is called before the block check, so a blocking car still receives it.
        hittedTarget.OnAssBackHit();
        if (!hittedTarget.HasBlockAssBack)
        {
            base.HitTarget(hittedTarget);
            SourceSkill.OnHitEffect(hittedTarget, this.NetworkUniqueID);
        }
        else
        {
            SourceSkill.OnBeBlockedAmmo(hittedTarget, this.NetworkUniqueID);
        }
    }

    public override void DirectAmmoToTarget(Car victim, float duration)
    {
        // The base call runs first; the fields below then replace what it set, and InitTarget runs
        // last so it sees the victim and duration.
        base.DirectAmmoToTarget(victim, duration);
        IsRequireTargetObject = true;
        TargetEnemy = victim;
        FlyDuration = duration;
        InitTarget();
    }
}
