/*
 * Handles a barrel mine. FireProjectile throws it on a ballistic arc from spawnTarget to desPost,
 * and its first layer-12 trigger contact snaps it onto the track below, freezes it and spawns a
 * DetectorDrop linked to it and the shooter. ReachTargetAnimate explodes it, hitting the player
 * car and each living AI car within 20 units, then hides the barrel and detector.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponsBarrel : BaseAmmunition
{
    float timeSinceStartedFly;

    public bool       hadActived;

    public GameObject detectorDropObj;

    RaycastHit hitInfo;

    public Vector3 startingVelocity;

    public Vector3 desPost;

    /// <summary>
    /// Raycast mask for layer 12 only, the same layer _OnTriggerEnter checks.
    /// </summary>
    int trackMask = 1 << 12;

    public Rigidbody projectile;

    public Transform spawnTarget;
    /// <summary>
    /// Flight time as a fraction of one second: with a 0.02 s fixed step, maxFrames is 50, and lob
    /// 0.8 gives 40 frames, 0.8 s.
    /// </summary>
    public float lob = 0.8f;
    private Vector3 original;

    
    public override void Init()
    {        
 
        IsDropAmmo = true;
        base.Init();
        hadActived = false;

        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        delay = -1;
        StartedFlying = false;

        cantBeReflected = true;

        // Stays non-kinematic until landing, so FireProjectile's force moves it and
        // _OnTriggerEnter's landing block runs.
        gameObject.rigidbody.isKinematic = false;
        
            
    }

    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        hadActived = true;

        GameObject fx = EffectManager.ShowEffect(GraphicalEffect.HugeExplosion, hittedTarget.carTransform.position + Vector3.up * 0.5f, 0.5f);
        fx.transform.parent = hittedTarget.carTransform;


        List<Car> targetCars = new List<Car>();

        if (GameModel.PlayerCar != null)
            targetCars.Add(GameModel.PlayerCar);
        targetCars.AddRange(GameModel.LivingAICars);

        // The player car is added to the list only when it exists, so every entry here is
        // non-null.
        for (int i = 0; i < targetCars.Count; i++)
        {
            // Each car within 20 units of the barrel gets its own effect and a HitTarget call.
            if (Vector3.Distance(myTransform.position, targetCars[i].carTransform.position) < 20)
            {
                fx = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, targetCars[i].carTransform.position + Vector3.up * 0.5f, 0.5f);
                fx.transform.parent = targetCars[i].carTransform;

                HitTarget(targetCars[i]);
                if (GameModel.PlayerCar != null)
                {
                    if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000)
                    {
                        SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
                    }
                }
            }
        }

        EffectManager.HideImmediately(gameObject);
        EffectManager.HideImmediately(detectorDropObj);
    }

    protected override void HitTarget(Car hittedTarget)
    {
        base.HitTarget(hittedTarget);

        if(hittedTarget != null)
            SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID);
    }

    

    

    
    /// <summary>
    /// Solves the per-frame motion p = p0 + n·v·dt + (n²+n)/2·g·dt², where (n²+n)/2 sums the
    /// gravity of frames 1 to n, for v at n = totalFrames. Example: dt 0.02, n 40, a 20-unit level
    /// throw and g −9.81 give 25 units/s horizontally and about 4.02 upward.
    /// </summary>
    public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity)
    {
        float timestep = Time.fixedDeltaTime;

        float maxFrames = Mathf.Ceil(1 / timestep);

        // frames to target location
        var totalFrames = lob * maxFrames;

        // gravity space
        var t = timestep * timestep * gravity;
        //position targets
        var p = targetPosition;
        var p0 = startingPosition;

        // velocity to target position
        var velocity1 = ((p0) + ((((totalFrames * totalFrames) + (totalFrames)) * t) / 2.0f) - (p)) * -1 / (totalFrames);

        // convert to frame space
        velocity1 /= timestep;

        return velocity1;
    }

    /// <summary>
    /// Needs Init first so the body is non-kinematic, and desPost set; the barrel is moved to
    /// spawnTarget before the velocity change so the arc starts where it was computed from.
    /// </summary>
    public void FireProjectile()
    {
        shooterInvulCountdown = 5;

        original = spawnTarget.position;

        startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
        
        gameObject.transform.position = spawnTarget.position;

        gameObject.rigidbody.AddForce(startingVelocity, ForceMode.VelocityChange);

        myTransform.rigidbody.AddTorque(myTransform.right * 20000);
    }

    /// <summary>
    /// Position after timestep frames under the same rule; with timestep equal to totalFrames it
    /// returns the target passed to GetTrajectoryVelocity.
    /// </summary>
    Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity)
    {
        float physicsFrameRate = Time.fixedDeltaTime;
        Vector3 stepVelocity = initialVelocity * physicsFrameRate;
        Vector3 stepGravity = gravity * physicsFrameRate * physicsFrameRate;
        return startingPosition + (timestep * stepVelocity) + ((((timestep * timestep) + timestep) * stepGravity) / 2.0f);

    }

    /// <summary>
    /// Runs only while airborne: on a layer-12 contact it raycasts 10 units down from 1 unit above
    /// to find the track, then aligns and freezes the barrel there, so later contacts skip this
    /// block.
    /// </summary>
    protected override void _OnTriggerEnter(Collider other)
    {
        base._OnTriggerEnter(other);

        if(!gameObject.rigidbody.isKinematic)
        {
            if (other.gameObject.layer == 12)
            {
                if (Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10, trackMask))
                {
                    gameObject.rigidbody.isKinematic = true;
                    gameObject.transform.up = hitInfo.normal;
                    gameObject.transform.position = hitInfo.point;

                    detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999);

                    DetectorDropAmmo detectorDropAmmoScript = detectorDropObj.GetComponent<DetectorDropAmmo>();
                    detectorDropAmmoScript.dropTransform = transform;

                    if(Shooter != null)
                    {
                        detectorDropAmmoScript.shooterCar = Shooter;
                    }

                    PunchObject(2, 2, 2, 1);
                }
            }
        }

    }
}
