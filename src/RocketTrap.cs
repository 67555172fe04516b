/*
 * Configures a trap rocket that homes in with damped turning for one second and is marked as a
 * network hit. It explodes only on its intended target and ends its flight once it has a target
 * and has hit something.
 */
using UnityEngine;

public class RocketTrap : BaseAmmunition {
    float timeSinceStartedFly;
    public Vector3 flyDirection;

    public float moveSpeed;

    public override void Init() {
        HasVerticalMovement = false;
        StartedFlying = false;
        // This value is overwritten below, and the duration that takes effect is 1 second.
        FlyDuration = 0.4f;

        hittedCharacters.Clear();

        //Trap Rocket

        isTrap = true;

        IsNetworkHit = true;

        FlyDuration = 1f;

        isDampedTurning = true;
        turnSpeed = 20f;

        isHomingFly = true;
        base.Init();
    }

    protected override void _Update(float _deltaTime) {
        base._Update(_deltaTime);
        // Once a target exists and at least one car has been hit, the duration drops to zero to
        // end the flight.
        if (Target && hittedCharacters.Count>0)
        {
            FlyDuration = 0f;
        }

        timeSinceStartedFly += _deltaTime;
    }

    protected override void ReachTargetAnimate(Car hittedTarget) {
        // step back along the forward vector
        transform.position -= transform.forward - Vector3.up*0.1f;

        if (GameModel.PlayerCar != null) {
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
            }
        }

        GameObject hitEffect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall,
            hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
        hitEffect.transform.parent = hittedTarget.carTransform;

        EffectManager.HideImmediately(gameObject);
    }

    /// <summary>
    /// Cars other than the intended target are ignored.
    /// </summary>
    protected override void HitTarget(Car hittedTarget) {
        if (hittedTarget == TargetEnemy) {
            base.HitTarget(hittedTarget);
        }
    }






}
