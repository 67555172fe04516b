/*
 * Area-blast ammunition that flies without a target object for 2 seconds, growing toward a scale
 * of 2. Whether it reaches a car or only its destination, it explodes at its own position. It then
 * harms every living, non-blocking car within 5 units and hides itself.
 */
using UnityEngine;

public class BoomAirPlane : BaseAmmunition
{
    //movement controller
    float timeSinceStartedFly;
    public Vector3 flyDirection;
    public float moveSpeed;
    Vector3 normalSize = new Vector3(2f, 2f, 2f);
    Vector3 origionalLocalScale;
    public Vector3 vectorNomal;
    /// <summary>
    /// Flags and FlyDuration are set before base.Init, so the base class already sees them.
    /// </summary>
    public override void Init()
    {
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        FlyDuration = 2f;
        StartedFlying = false;
        origionalLocalScale = new Vector3(2.5f, 1f, 0.8f);
        base.Init();
    }
    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        timeSinceStartedFly += _deltaTime;
        if (StartedFlying)
        {
            // Scale grows by 5 per second on every axis until x reaches 2; an overshoot such as
            // 2.04 is snapped back to exactly (2, 2, 2).
            if (myTransform.localScale.x < normalSize.x)
            {
                myTransform.localScale += 5f * _deltaTime * Vector3.one;
                if (myTransform.localScale.x > normalSize.x) myTransform.localScale = normalSize;
            }
        }
        float distanceToHeigh = myTransform.position.y - lowestHeigh;
    }
    float lowestHeigh = 1.5f;

    protected override void LookatTarget(float turnSpeed, Vector3 destination, Transform myTransform)
    {
      
        
    }

    protected override void ReachedDestinationWithNoTarget()
    {
        // Forces full size in case the blast happens before the growth finished.
        myTransform.localScale = normalSize;
        GameObject explosionFX = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, myTransform.position, 2f);
        if (GameModel.PlayerCar != null)
        {
            // Squared distance against 100*100 = 10000, so the sound plays only when the player is
            // within 100 units.
            if ((myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (100*100))
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, explosionFX.transform);
        }
        for (int i = 0; i < GameModel.AllCars.Count; i++)
        {
            if (GameModel.AllCars[i].IsDied)
                continue;
            // Squared distance up to 25 means within 5 units of the blast.
            if ((GameModel.AllCars[i].carTransform.position - myTransform.position).sqrMagnitude <= (5 * 5))
              TargetNearGroundHit(GameModel.AllCars[i], myTransform.position);
        }
        EffectManager.HideImmediately(this.gameObject);
    }

    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        // A direct hit becomes the same area blast, so the hit car is harmed only if it is within
        // 5 units.
        ReachedDestinationWithNoTarget();
    }

    void TargetNearGroundHit(Car hittedTarget, Vector3 groundPos)
    {
        // OnAssBackHit runs even for a blocking car; only the damage, ailment and knock are
        // skipped.
        hittedTarget.OnAssBackHit();
        if (!hittedTarget.HasBlockAssBack)
        {
            hittedTarget.lastAttacker = null;
            hittedTarget.InflictDamage(this.DamageAmount);
            Ailment  slow = new Ailment(3);
            slow.EffectDuration = 1f;
            hittedTarget.AddAilment(slow);
            // The knock direction points from the blast point toward the car.
            hittedTarget.Knock(3000f, (hittedTarget.carTransform.position - groundPos));
        }
        
    }
  
    /// <summary>
    /// Empty override: the base hit handling never runs, so all damage comes from
    /// TargetNearGroundHit.
    /// </summary>
    protected override void HitTarget(Car hittedTarget)
    {
    }
}
