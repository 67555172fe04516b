/*
 * Homing missile that flies through every second track checkpoint from the shooter's checkpoint to
 * the target's, then steers at the target car. It registers with a locally owned target so the
 * dodge prompt can track it. Near the target it warns the car, and after it has warned the car it
 * can be dodged or can miss when the target turns away. A reflection relaunches it from the
 * reflecting car, and multiTarget chains one more flight to secondTarget. Networked copies differ
 * in who homes directly and who starts the dodge.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoundTargetCannonBall : BaseAmmunition
{
    //fly process
    float timeSinceStartFlyingUp;
    float timeSinceStartFlyingDown;

    //shoot up down movement
    float timeToTravelToNextPoint;
    /// <summary>
    /// Target's OfficialIndex when the path was last built; compared with its current index to
    /// detect a large move.
    /// </summary>
    int targetCheckPointIndex;
    int startCheckPointIndex;

    bool isLastFlyPart;
    /// <summary>
    /// When true and secondTarget is set, the first hit relaunches toward secondTarget instead of
    /// hiding.
    /// </summary>
    public bool multiTarget;
    public Transform secondTarget;
    public Transform modelTransform;
    /// <summary>
    /// While positive, the missile rises 2 units per second on top of its normal movement.
    /// </summary>
    public float forceFlyUpDuration;
    /// <summary>
    /// Waypoints still to visit; the head is the current steering point and is removed once it is
    /// within about 1.73 units.
    /// </summary>
    List<Vector3> flyingPath; 

    /// <summary>
    /// Set by Reflect and consumed once by Init, so the relaunched path starts at the reflecting
    /// car's checkpoint.
    /// </summary>
    Car reflectShooter;
    /// <summary>
    /// Init clears the dodge and reflection state before launching. The missile is registered with
    /// the target car if it is mine, otherwise with secondTarget's car if that is mine; HideRocket
    /// removes it in the same order.
    /// </summary>
    public override void Init()
    {
        isDodged = false;
        isReflected = false;
        gravityForce = 10f;
        hittedCharacters.Clear();



        IsRequireTargetObject = true;
        HasVerticalMovement = true;
        if (reflectShooter != null)
            LaunchFly(reflectShooter, Target);
        else
            LaunchFly(Shooter, Target);
        // Cleared so a later Init without a reflection launches from Shooter again.
        reflectShooter = null;

        if (TargetEnemy != null && TargetEnemy.IsMine())
            TargetEnemy.AddTargetingAmmunitions(this);
        else if (secondTarget != null && secondTarget.GetComponent<Car>().IsMine())
            secondTarget.GetComponent<Car>().AddTargetingAmmunitions(this);
    }

    void LaunchFly(Car _shooter , Transform _target)
    {
        if (_target != null)
        {
            // Aims at a child named hit_point when present, falling back to the target transform
            // itself.
            targetHitPoint = _target.FindChild("hit_point");
            TargetEnemy = _target.GetComponentInChildren<Car>();
        }
        else
        {
            TargetEnemy = null;
            Debug.LogError("Lack target");
            // Returns with TargetEnemy null; the next Flying call then hides the missile.
            return;
        }
        if (targetHitPoint == null)
            targetHitPoint = _target;
        if (TargetEnemy == null)
        {
            Debug.LogWarning("Hide " + NetworkUniqueID + " due to null target enemy");
            EffectManager.HideImmediately(this.gameObject);
            return;
        }
        FlyDuration = 9999f;
        // Zeroing angleDodge makes MissTarget record a fresh reference angle for this launch.
        angleDodge = 0f;
        timeToReachHighestPos = 0f;
        firstVerticalVelocity = 0f;
        currentVerticalVelocity = firstVerticalVelocity;
        // The start uses the shooter's ShooterIndex, while the path end uses the target's
        // OfficialIndex.
        startCheckPointIndex = _shooter.CurrentCheckPointTranform.ShooterIndex;
        CalculateFlyingPath();
        if (flyingPath.Count > 0)
            Destination = flyingPath[0];
    }
    /// <summary>
    /// Builds the path by adding every second checkpoint position, raised 1 unit. Example: start 3,
    /// target 8 loops i = 4..8 and adds poses 4 and 6. Wrapping from 18 on a 20-checkpoint track
    /// visits i = 19 (skipped), then i = 1 adds pose 0 and i = 2 is skipped, so the alternation
    /// carries across the wrap. Equal indexes give an empty path, and the missile then steers at
    /// the car directly.
    /// </summary>
    void CalculateFlyingPath()
    {
        flyingPath = new List<Vector3>();
        if (TargetEnemy == null)
            Debug.LogError("TargetEnemy is null");
        Checkpoint targetCheckPointTransform = TargetEnemy.CurrentCheckPointTranform;
        if (startCheckPointIndex < targetCheckPointTransform.OfficialIndex)
        {
            bool isOdd = false;
            for (int i = startCheckPointIndex + 1; i <= targetCheckPointTransform.OfficialIndex; i++)
            {
                if (isOdd)
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1);
                isOdd = !isOdd;
            }
        }
        else if (startCheckPointIndex > targetCheckPointTransform.OfficialIndex)
        {
            bool isOdd = false;
            for (int i = startCheckPointIndex + 1; i < TrackManager.checkPointTransforms.Length; i++)
            {
                if (isOdd)
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1);
                isOdd = !isOdd;
            }
            for (int i = 1; i <= targetCheckPointTransform.OfficialIndex; i++)
            {
                if (isOdd)
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1);
                isOdd = !isOdd;
            }
        }
  
        targetCheckPointIndex = TargetEnemy.CurrentCheckPointTranform.OfficialIndex;
    }
    protected override void Flying(float _deltaTime)
    {

        // Once a network hit has been registered, the base class does all the movement.
        if (IsNetworkHit)
        {
            base.Flying(_deltaTime);
            return;
        }
        if (forceFlyUpDuration > 0)
        {
            this.myTransform.position += 2 * Vector3.up * _deltaTime;
            forceFlyUpDuration -= _deltaTime;
        }
        if (TargetEnemy != null)
        {
            if ((TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected))
            {
                StartedFlying = false;
                FlyDuration = 0f;
                HideRocket();
            }
        }
        else
        {
            StartedFlying = false;
            FlyDuration = 0f;
            HideRocket();
            return;
        }
        if (Target == null && this.secondTarget == null)
        {
            StartedFlying = false;
            FlyDuration = 0f;
            HideRocket();
        }
        this.UpdateLastTargetPos();

        // The missile moves along its own forward, which SmoothLookAt turns toward lastTargetPos,
        // so it curves instead of snapping.
        FlyHozirontalDirection = lastTargetPos - this.myTransform.position;
        Utility.SmoothLookAt(30f, lastTargetPos, myTransform);
        MissTarget();

        // A squared distance of at least 3 (about 1.73 units) means the current point is not yet
        // reached.
        if (FlyHozirontalDirection.sqrMagnitude >= 3f)
        {

            FlyHozirontalDirection = FlyHozirontalDirection.normalized;
            // Records the intended step along the ideal direction, while the actual move uses the
            // transform's forward.
            lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime;
            myTransform.position += FlyHorizontalSpeed * _deltaTime * myTransform.forward;
        }
        else
        {
            if (flyingPath.Count > 0)
                flyingPath.RemoveAt(0);
            if (flyingPath.Count > 0)
            {
                Destination = flyingPath[0];
                nextPathDistance = (Destination - myTransform.position).magnitude;
                StartNextPath();
                // Once 15 or fewer waypoints remain, the target is warned with count * 0.2
                // seconds; for example, 10 waypoints gives 2 seconds.
                if (flyingPath.Count <= 15)
                    CheckNearTarget(flyingPath.Count * 0.2f);
            }
            else
            {
                CheckNearTarget(0.2f);
                // If the target moved far from the checkpoint the path was built for, a new path
                // is built from that old checkpoint.
                if (IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CurrentCheckPointTranform.OfficialIndex))
                {
                    startCheckPointIndex = targetCheckPointIndex;
                    CalculateFlyingPath();
                    if (flyingPath.Count > 0)
                    {
                        Destination = flyingPath[0];
                        nextPathDistance = (Destination - myTransform.position).magnitude;
                    }
                }
                else if (!PhotonNetwork.connected || this.Shooter.IsMyNetwork() || IsNetworkHit)
                {
                    this.Destination = TargetEnemy.carTransform.position;
                    StartNextPath();
                }
                else if (!IsNetworkHit)
                {
                    CalculateFlyingPath();
                    if (flyingPath.Count > 0)
                    {
                        Destination = flyingPath[0];
                        nextPathDistance = (Destination - myTransform.position).magnitude;
                    }
                }
                
            }
            
        }
    }
    public override float GetIncomingCountdown(Car checkingTarget)
    {
        // Estimates the time as distance * 0.2; a car 50 units away gets 10.
        return ((checkingTarget.carTransform.position - this.myTransform.position).magnitude) * 0.2f;
           
    }
    /// <summary>
    /// Marks the target as targeted unless the missile was reflected, and HaveTargeted is what
    /// enables MissTarget. It then passes the countdown to the car.
    /// </summary>
    void CheckNearTarget(float comingCountdown)
    {
     
        if (!TargetEnemy.HaveTargeted && !isReflected)
        {
            TargetEnemy.HaveTargeted = true;
        }
        TargetEnemy.OnIncomingAmmunition(comingCountdown);
    }
    float nextPathDistance = 1;
    void StartNextPath()
    {
        timeToTravelToNextPoint = (Destination - this.transform.position).magnitude / FlyHorizontalSpeed;
    }
    /// <summary>
    /// Returns true only for a gap of at least 5 checkpoints that is not near the wrap point. On a
    /// 40-checkpoint track, 10 to 16 gives 6 and returns true, while 1 to 38 gives 37, which is at
    /// least 36, and returns false.
    /// </summary>
    bool IsSeparatedCheckPoint(int firstIndex, int secondIndex)
    {
        if (Mathf.Abs(secondIndex - firstIndex) < 5)
            return false;
        if (Mathf.Abs(secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length - 4)
            return false;
        return true;
    }
    protected override void UpdateLastTargetPos()
    {
        // With no waypoints left, only the offline, owning or network-hit instance refreshes the
        // aim via base; other instances keep the last lastTargetPos.
        if (flyingPath.Count == 0)
        {
            if (!PhotonNetwork.connected || Shooter._networkView.isMine || IsNetworkHit)
                base.UpdateLastTargetPos();
        }
        else
        {
            lastTargetPos = flyingPath[0];
        }
        
    }
    protected override void ReachTargetAnimate(Car hittedTarget)
	{
        // A locally owned car drops the missile from its list and closes the dodge prompt.
        if (hittedTarget.IsMine())
        {
            hittedTarget.RemoveTargetingAmmunitions(this);
            GamePresentation.staticScript.HideDodge();
            isStartDodge = false;
        }
        GameObject explosionFX = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
        if (GameModel.PlayerCar != null)
        {
            if ((this.myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (100*100))
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
        }

        explosionFX.transform.parent = hittedTarget.carTransform;
        // Without a chain the missile hides. With one, it relaunches from the hit car toward
        // secondTarget, and clearing multiTarget limits the chain to a single extra leg.
        if (!multiTarget)
            HideRocket(); 
        else if (secondTarget != null)
        {
            multiTarget = false;
            IsRequireTargetObject = true;
            HasVerticalMovement = true;
            delay = Time.fixedDeltaTime;
            LaunchFly(hittedTarget, this.secondTarget);
        }
        else
            HideRocket();
    }

    /// <summary>
    /// Unregisters the missile with the same owner branching Init used, hides the object and clears
    /// the dodge flag.
    /// </summary>
    void HideRocket()
    {
        if (TargetEnemy != null && TargetEnemy.IsMine())
            TargetEnemy.RemoveTargetingAmmunitions(this);
        else if (secondTarget != null && secondTarget.GetComponent<Car>().IsMine())
            secondTarget.GetComponent<Car>().RemoveTargetingAmmunitions(this);
        Debug.LogWarning("Hide " + NetworkUniqueID);
        EffectManager.HideImmediately(this.gameObject);
     
        isStartDodge = false;
    }
    protected override void HitTarget(Car hittedTarget)
    {
        // Being hit while the dodge prompt was open resets the local dodge success streak.
        if (isStartDodge && hittedTarget.IsMine())
            GameManager.NumberDodSuccessSequence = 0;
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

    float angleDodge;
    /// <summary>
    /// The relaunch starts from the car under Target. With both alive, the missile goes to
    /// secondTarget and then chains back to Shooter. If secondTarget is missing or dead, it goes
    /// straight to Shooter; if Shooter is dead, it goes to secondTarget only.
    /// </summary>
    protected override void Reflect(Car hittedTarget)
    {
        reflectShooter = Target.GetComponentInChildren<Car>();
        bool isAlive = true;
        bool isSecondAlive = true;
        if (secondTarget == null)
            isAlive = false;
        else
        {
            Car car = secondTarget.GetComponentInChildren<Car>();
            if (car.IsDied || car.IsDying || car.IsDisconnected)
                isAlive = false;
        }
        if (Shooter == null)
            isSecondAlive = false;
        else if (Shooter.IsDied || Shooter.IsDying || Shooter.IsDisconnected)
            isSecondAlive = false;
        if (isAlive && isSecondAlive)
        {
            this.Target = secondTarget;
            secondTarget = Shooter.carTransform;
            multiTarget = true;
            Init();
            // Set after Init, because Init resets isReflected to false.
            isReflected = true;
        }
        else if (!isAlive)
        {
            this.Target = Shooter.carTransform;
            multiTarget = false;
            Init();
            isReflected = true;
        }
        else if (!isSecondAlive)
        {
            this.Target = secondTarget;
            multiTarget = false;
            Init();
            isReflected = true;
        }
        else
        {
            HideRocket();
        }
        if (GameModel.PlayerCar != null)
        {
            // The reflect animation plays only when the player is within 50 units of the
            // reflecting car.
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (50 * 50))
                ReflectAnimate(hittedTarget);
        }
       
    }

    private bool CheckCanMissTarget()
    {
        if (TargetEnemy.HaveTargeted)
            return true;
        return false;
    }

    /// <summary>
    /// Runs on the target's owner, or offline, within 120 units. The local player gets one dodge
    /// prompt, and the first angle between the missile and the target's backward direction is
    /// stored. A later angle more than 90 degrees away explodes the missile; for example, 20 then
    /// 115 differ by 95. A remote human target within 240 units instead gets a single network dodge
    /// notice.
    /// </summary>
    private void MissTarget()
    {
        if (CheckCanMissTarget())
        {
            if (!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && TargetEnemy.IsMyNetwork()))
            {
                if (Vector3.Distance(this.myTransform.position, TargetEnemy.carTransform.position) < 120f)
                {
                    if (TargetEnemy.IsMine() && !isStartDodge)
                    {
                        GamePresentation.staticScript.LaunchDodge(DodgeProcess, LeftRightTest.AngleDir(this.myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up), this.NetworkUniqueID);
                        isStartDodge = true;
                        
                    }
                    if (angleDodge != 0 && Mathf.Abs(angleDodge - Vector3.Angle(TargetEnemy.carTransform.forward * -1, myTransform.forward)) > 90)
                    {
                        if (TargetEnemy.IsMine())
                        {
                            GamePresentation.staticScript.HideDodge();
                            isStartDodge = false;
                        }
                        StartedFlying = false;
                        FlyDuration = 0f;
                        GameObject explosionFX = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, myTransform.position + 0.5f * Vector3.up, 0.5f);
                        if (GameModel.PlayerCar != null)
                        {
                            if ((myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (40*40))
                                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, myTransform);
                        }
                        HideRocket();
                    }
                    else if (angleDodge == 0)
                        angleDodge = Vector3.Angle(TargetEnemy.carTransform.forward * -1, myTransform.forward);
                }
            }
            else if (NetworkControllerManager.HaveConnected() && TargetEnemy.isNetworkPlayer && !TargetEnemy.IsAIOnNetwork() && Vector3.Distance(this.myTransform.position, TargetEnemy.carTransform.position) < 240f && !isStartDodge)
            {
                NetworkControllerManager.NotifyLaunchDodge(this.NetworkUniqueID, TargetEnemy._networkView.viewID,(int) LeftRightTest.AngleDir(this.myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up));
                isStartDodge = true;
            }
        }
        

    }
    /// <summary>
    /// The receiving side opens the dodge prompt once, guarded by isStartDodge.
    /// </summary>
    public override void LaunchDodgeForMultiplay(float _angleDodge)
    {
        if (!isStartDodge)
        {
            GamePresentation.staticScript.LaunchDodge(DodgeProcess, _angleDodge,this.NetworkUniqueID);
            isStartDodge = true;
        }
    }
    /// <summary>
    /// Callback given to LaunchDodge. It unregisters the missile and clears HaveTargeted, so dodge
    /// checks stop for that car, then explodes and hides the missile.
    /// </summary>
    public override void DodgeProcess()
    {
        Debug.Log("Dodged " + NetworkUniqueID);
        isDodged = true;
        TargetEnemy.RemoveTargetingAmmunitions(this);
        TargetEnemy.HaveTargeted = false;
        StartedFlying = false;
        FlyDuration = 0f;
        GameObject explosionFX = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, myTransform.position + 0.5f * Vector3.up, 0.5f);
        if (GameModel.PlayerCar != null)
        {
            if ((myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < (40*40))
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, myTransform);
        }
        HideRocket();
    }
    /// <summary>
    /// Same as CannonBall: the base call runs first, then the target, duration and targeted flag
    /// are set before InitTarget.
    /// </summary>
    public override void DirectAmmoToTarget(Car victim, float duration)
    {
        base.DirectAmmoToTarget(victim, duration);
        IsRequireTargetObject = true;
        TargetEnemy = victim;
        FlyDuration = duration;
        InitTarget();
    }
}
