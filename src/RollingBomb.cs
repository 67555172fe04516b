/*
 * Runs a bomb that needs no target, cannot be reflected and explodes on the first car it reaches
 * other than its shooter. The shooter is ignored only until the bomb leaves the shooter's
 * collider. After that, the shooter can be hit too, and it is still credited through tempShooter
 * when damage is applied.
 */
using UnityEngine;

public class RollingBomb : BaseAmmunition {

    float timeSinceStartedFly;
    public bool hadActived = false;
    Car tempShooter = null;
    public override void Init() {
        base.Init();
        hadActived = false;
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        delay = -1f;
        StartedFlying = false;
        cantBeReflected = true;
    }

    /// <summary>
    /// Clearing Shooter once the bomb leaves the shooter's car removes the self-hit exception in
    /// ReachTargetAnimate. The car is kept in tempShooter.
    /// </summary>
    protected override void _OnTriggerExit(Collider other) {
        if (Shooter != null)
        {
            if (other.transform.root == Shooter.carTransform)
            {
                tempShooter = Shooter;
                Shooter = null;
            }
        }
    }

    protected override void ReachTargetAnimate(Car hittedTarget) {

        // Contact with the shooter is skipped while Shooter is still set, which means the bomb has
        // not yet left the shooter's car.
        if (hittedTarget == Shooter) {
            return;
        }

        hadActived = true;
        GameObject hitEffect = EffectManager.ShowEffect(GraphicalEffect.HugeExplosion,
            hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
        hitEffect.transform.parent = hittedTarget.carTransform;
        HitTarget(hittedTarget);

        if (GameModel.PlayerCar != null) {
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
            }
        }

        EffectManager.HideImmediately(gameObject);
    }

    protected override void HitTarget(Car hittedTarget) {
        // Shooter is restored before the base hit so the damage is credited to the car that fired
        // the bomb.
        if (tempShooter)
        {
            Shooter = tempShooter;
        }
        base.HitTarget(hittedTarget);
        SourceSkill.OnHitEffect(hittedTarget,NetworkUniqueID);
    }
}
