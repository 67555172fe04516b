/*
 * Drives one of the small rockets that the homing rocket carries or releases, flying fast with a
 * short duration that is kept topped up while it has a target. After its first 0.1 seconds it
 * turns its forward axis to match its most recent movement direction.
 */
using UnityEngine;

public class RocketHomingSmall : BaseAmmunition {
    float timeSinceStartedFly;
    public Vector3 flyDirection;

    public float moveSpeed;
    public override void Init() {
        myTransform = transform;
        HasVerticalMovement = false;
        StartedFlying = false;

        FlyDuration = 0.1f;
        FlyHorizontalSpeed = 100;

        hittedCharacters.Clear();
        base.Init();
    }

    protected override void _Update(float _deltaTime) {
        base._Update(_deltaTime);
        // While a target exists, the duration is set back to 0.1 every frame, so the flight only
        // ends after the target is gone.
        if (Target) {
            FlyDuration = 0.1f;
        }

        timeSinceStartedFly += _deltaTime;
        if (FlyDuration > 0 && timeSinceStartedFly > 0.1f) {
            if (lastFrameFlyDirection != Vector3.zero) {
                transform.forward = lastFrameFlyDirection;
            }
        }
    }

    public override void DirectAmmoToTarget(Car victim, float duration) {
        base.DirectAmmoToTarget(victim, duration);
        IsRequireTargetObject = true;
        TargetEnemy = victim;
        FlyDuration = duration;
        InitTarget();
    }
}
