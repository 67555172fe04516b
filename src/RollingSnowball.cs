/*
 * Rolls a homing snowball along raised checkpoint positions toward a target car, growing as it
 * goes. _Init picks a start checkpoint a little ahead of the shooter and fills rollingPath up to
 * the target's checkpoint. Flying steps toward the head of that list each frame. ReachedPathPoint
 * drops the reached point and chooses the next aim, rebuilding the path or homing on the car as
 * the target moves. Damage grows with size, and a large ball rolls on freely after a knockdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class RollingSnowball : BaseAmmunition
{
    private float lastFlyingPartDuration = 5f;
    public Transform modelTransform;
    /// <summary>
    /// Growth rule: every growInterval seconds currentSize rises by growSpeed * growInterval, 0.5 *
    /// 0.1 = 0.05, so going from 1 to maxSize 5 takes 80 steps, about 8 seconds.
    /// </summary>
    private float growSpeed = 0.5f;
    private float maxSize = 5;
    private float growInterval = 0.1f;
    private float timeSinceLastGrow = 0.1f;
    private float timeToTravelToNextPoint;
    private List<Vector3> rollingPath = new List<Vector3>();
    private float lastFlypathDistance = 1f;
    /// <summary>
    /// The target's checkpoint index when the path was last built; ReachedPathPoint compares it
    /// with the target's current index to see whether the target has moved on.
    /// </summary>
    public int targetCheckPointIndex;
    public int startCheckPointIndex;
    private float currentSize;
    private float changedHeight;
    private bool isSlowingDown;

    private Vector3 sameHeightLastTargetPos;
       
    public override void Init()
    {        
        _Init();        
        this.currentSize = 1;
        this.myTransform.localScale = Vector3.one;
        this.timeSinceLastGrow = 0.1f;
        this.changedHeight = 0;

        myTransform.collider.enabled = true;
    }

    /// <summary>
    /// Shared by Init and Reflect, which swaps Shooter around the call so the start checkpoint
    /// comes from the reflecting car. Target must be set first: without it the method logs an error
    /// and returns before any path is built.
    /// </summary>
    private void _Init()
    {
        isReflected = false;

        tempStopFlyCountdown = 0;

        myTransform = transform;        
        hittedCharacters.Clear();
        IsRequireTargetObject = true;

        stopFlyCountdown = 1f; 

        delay = Time.deltaTime;

        if (Target != null)
        {
            targetHitPoint = Target.FindChild("hit_point");
            TargetEnemy = Target.GetComponentInChildren<Car>();

            if (!isReflected)
                TargetEnemy.HaveTargeted = true;
        }
        else
        {
            TargetEnemy = null;
            Debug.LogError("Lack target");
            return;
        }

        if (targetHitPoint == null)
            targetHitPoint = Target;

        FlyHorizontalSpeed = 50;

        FlyDuration = 9999f;

        CalculateStartCheckPoint();        
        CalculateRollingPath();

        // An empty path happens when the start and target checkpoints are equal or the hit is
        // networked; then Destination is left as it was and the leg length is measured to Target
        // instead.
        if (rollingPath.Count > 0)
        {
            Destination = rollingPath[0];
            lastFlypathDistance = (Destination - myTransform.position).magnitude;
        }
        else
        {
            lastFlypathDistance = (Target.position - myTransform.position).magnitude;
        }

        isSlowingDown = false;

        if (TargetEnemy.IsMine())
        {
            TargetEnemy.AddTargetingAmmunitions(this);
        }       
    }

    /// <summary>
    /// Starts from the shooter's checkpoint and moves forward one checkpoint at a time while it
    /// lies closer than 15 units to the shooter's car, for at most 10 steps. With 20 checkpoints,
    /// index 19 advances to 20 and wraps to 0.
    /// </summary>
    private void CalculateStartCheckPoint()
    {
        this.startCheckPointIndex = Shooter.CurrentCheckPointTranform.ShooterIndex;

         Debug.Log("startCheckPointIndex: " + startCheckPointIndex);


        float distance = (TrackManager.checkPointTransforms[startCheckPointIndex].position - Shooter.carTransform.position).magnitude;

        for(int count = 10; distance < 15f && count > 0; count--)
        {
            startCheckPointIndex++;
            if(startCheckPointIndex >= TrackManager.checkPointTransforms.Length)
            {
                startCheckPointIndex -= TrackManager.checkPointTransforms.Length;
            }

            distance = (TrackManager.checkPointTransforms[startCheckPointIndex].position - Shooter.carTransform.position).magnitude;
        }
    }

    /// <summary>
    /// Fills rollingPath for loop indices from startCheckPointIndex + 1 through the target's
    /// OfficialIndex, reading CheckPointPoses[i - 1]. Example: start 3 and target 6 give poses 3,
    /// 4, 5; with 20 checkpoints, start 18 and target 2 wrap to give poses 18, 0, 1. Equal indices
    /// or a network hit leave the list empty.
    /// </summary>
    private void CalculateRollingPath()
    {
        rollingPath = new List<Vector3>();

        Checkpoint targetCheckpoint = TargetEnemy.CurrentCheckPointTranform;

        if (!IsNetworkHit)
        {
            if (startCheckPointIndex < targetCheckpoint.OfficialIndex)
            {
                for (int i = (startCheckPointIndex + 1); i <= targetCheckpoint.OfficialIndex; i++)
                {
                    rollingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 0.5f);
                }
            }
            else if (startCheckPointIndex > targetCheckpoint.OfficialIndex)
            {
                for (int i = (startCheckPointIndex + 1); i < TrackManager.checkPointTransforms.Length; i++)
                {
                    rollingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 0.5f);
                }

                for (int i = 1; i <= targetCheckpoint.OfficialIndex; i++)
                {
                    rollingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 0.5f);
                }
            }
        }

        targetCheckPointIndex = TargetEnemy.CurrentCheckPointTranform.OfficialIndex;
    }

    /// <summary>
    /// Builds an estimate from three terms: 0.01 per unit from the checked car to the path's last
    /// point, 0.1 per waypoint left, and 0.1 times the share of the current leg still to go.
    /// Example: 3 waypoints, last point 40 units away, leg half done gives 0.4 + 0.3 + 0.05 = 0.75.
    /// </summary>
    public override float GetIncomingCountdown(Car checkingTarget)
    {
        float countDown = 0;

        if (rollingPath.Count > 0)
        {
            countDown = (checkingTarget.carTransform.position - rollingPath[rollingPath.Count - 1]).magnitude;
        }

        return countDown * 0.01f + rollingPath.Count * 0.1f + ((Destination - myTransform.position).magnitude / lastFlypathDistance * 0.1f);
    }

    /// <summary>
    /// Queues the ten checkpoint positions after startCheckPointIndex, wrapping once past the end.
    /// Example: 20 checkpoints and start 15 give indices 16 to 19, then 0 to 5.
    /// </summary>
    private void CalculateFreeRolling()
    {
        rollingPath = new List<Vector3>();

        for (int i = startCheckPointIndex + 1; i <= startCheckPointIndex + 10; i++)
        {
            int index = i;

            if (i >= TrackManager.CheckPointPoses.Length)
            {
                index -= TrackManager.CheckPointPoses.Length;
            }

            rollingPath.Add(TrackManager.CheckPointPoses[index] + Vector3.up * 0.5f);
        }
    }   

    
    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        
        if (!IsNetworkHit)
        {
            if (currentSize < maxSize)
            {
                this.timeSinceLastGrow += _deltaTime;

                

                if (this.timeSinceLastGrow >= growInterval)
                {
                    this.timeSinceLastGrow -= growInterval;

                    this.currentSize += growSpeed* growInterval;

                    float lastSize = this.myTransform.localScale.y;

                    this.myTransform.localScale = currentSize * Vector3.one;
                }
            }

            // Turns per second for a ball whose diameter is currentSize: speed over circumference
            // π·d. Example: speed 50 and size 1 give about 15.9 turns, about 5730 degrees per
            // second; at size 5 it drops to about 3.2 turns.
            float rollingSpeed = FlyHorizontalSpeed / (currentSize * Mathf.PI);

            modelTransform.RotateAroundLocal(Vector3.right, rollingSpeed * 360 * _deltaTime);

            if (isSlowingDown)
            {
                // After a knockdown hit, the speed falls by 50 per second and stops at 0, so from
                // 50 the ball halts in one second.
                this.FlyHorizontalSpeed = Mathf.Max(0f, this.FlyHorizontalSpeed - _deltaTime * 50);

            }            
        }
    }    

    
    protected override void Flying(float _deltaTime)
    {
        if (TargetEnemy != null)
        {
            if (!isReflected)
                TargetEnemy.HaveTargeted = true;

            if (TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected)
            {
                StartedFlying = false;

                FlyDuration = lastFlyingPartDuration;
                EffectManager.Hide(gameObject, lastFlyingPartDuration);

                if (TargetEnemy.IsMine())
                {
                    TargetEnemy.RemoveTargetingAmmunitions(this);
                }
            }
        }
        else if (TargetEnemy == null)
        {
            StartedFlying = false;

            EffectManager.Hide(gameObject, 0);
        }

        UpdateLastTargetPos();
         


        // Measured from currentSize/2 below the centre, the lowest point of a ball of diameter
        // currentSize, so the raised waypoints are compared with the ball's bottom as it grows.
        FlyHozirontalDirection = lastTargetPos - (myTransform.position - currentSize/2* Vector3.up);

        sameHeightLastTargetPos = lastTargetPos;
        sameHeightLastTargetPos.y = myTransform.position.y;

        Utility.SmoothLookAt(20, sameHeightLastTargetPos, this.transform);

        bool _isReach = false;
        
        // The point counts as reached when this frame's step would overshoot it, or when it is
        // within about 1.41 units (squared distance under 2). Example: speed 50 and a 0.02 s frame
        // give a 1-unit step, so 0.8 units left counts as reached.
        if (FlyHorizontalSpeed * _deltaTime > FlyHozirontalDirection.magnitude)
            _isReach = true;

        if (FlyHozirontalDirection.sqrMagnitude >= 2 && !_isReach)
        {
            FlyHozirontalDirection = FlyHozirontalDirection.normalized;
            
            lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime;
            myTransform.position += (lastFrameFlyDirection);
        }       
        else
        {
            ReachedPathPoint();
        }
    }

    /// <summary>
    /// Repeats the previous frame's step so the ball keeps moving on the arrival frame, then drops
    /// the reached point and picks the next aim. The separation test uses targetCheckPointIndex
    /// from the last path build.
    /// </summary>
    private void ReachedPathPoint()
    {
        myTransform.position += lastFrameFlyDirection;

        bool isSeparatedCheckPoint = IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CurrentCheckPointTranform.OfficialIndex);

        if(rollingPath.Count > 0)
            rollingPath.RemoveAt(0);

        if(IsNetworkHit)
        {
            FlyDuration = 0;
            GameObject fx = EffectManager.ShowEffect(GraphicalEffect.SnowBallExplode, TargetEnemy.carTransform.position + Vector3.up * 0.2f);
        }
        else if(!isSeparatedCheckPoint)
        {
            // If the target is still on the recorded checkpoint, the ball aims straight at the car
            // when offline or when the shooter is local. Otherwise it rebuilds the checkpoint path
            // from the unchanged start index.
            if (!PhotonNetwork.connected || Shooter.IsMyNetwork())
            {
                Destination = TargetEnemy.carTransform.position;
                lastFlypathDistance = (Destination - myTransform.position).magnitude;
                StartNextPath();
            }
            else
            {
                CalculateRollingPath();

                if (rollingPath.Count > 0)
                {
                    Destination = rollingPath[0];
                    lastFlypathDistance = (Destination - myTransform.position).magnitude;
                }      
                else
                {
                    lastFlypathDistance = (Target.position - myTransform.position).magnitude;
                }
            }
        }
        else if(rollingPath.Count > 0)
        {            
            Destination = rollingPath[0];
            lastFlypathDistance = (Destination - myTransform.position).magnitude;

            StartNextPath();

            if ((Destination - GameModel.PlayerCar.transform.position).sqrMagnitude < 400)
            {
                SoundManager.PlayClipEnum(SoundClipEnum.snowball, 0, myTransform);
            }
        }
        else
        {
            // Path used up while the target has moved on: restart from the checkpoint the old path
            // ended at and rebuild toward the target's current one.
            startCheckPointIndex = targetCheckPointIndex;

            CalculateRollingPath();

            if (rollingPath.Count > 0)
            {
                Destination = rollingPath[0];
                lastFlypathDistance = (Destination - myTransform.position).magnitude;
            }
            else
            {
                lastFlypathDistance = (Target.position - myTransform.position).magnitude;
            }
        }
    }

    private void StartNextPath()
    {
        timeToTravelToNextPoint = (Destination - transform.position).magnitude / FlyHorizontalSpeed;
    }

    /// <summary>
    /// True when the indices differ and their gap is smaller than the checkpoint count. Example: 5
    /// and 5 give false, 5 and 7 give true.
    /// </summary>
    private bool IsSeparatedCheckPoint(int firstIndex, int secondIndex)
    {
        if (Mathf.Abs(secondIndex - firstIndex) < 1)
            return false;

        if (Mathf.Abs(secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length)
            return false;

        return true;
    }

    /// <summary>
    /// Aims at the next waypoint while any remain. Once the path is empty, the base aim is used
    /// only offline, for the shooter's owner or for a network hit; otherwise lastTargetPos keeps
    /// its last value.
    /// </summary>
    protected override void UpdateLastTargetPos()
    {
        if(rollingPath.Count == 0 || IsNetworkHit)
        {
            if (!PhotonNetwork.connected || Shooter._networkView.isMine || IsNetworkHit)
                base.UpdateLastTargetPos();
        }
        else
        {
            lastTargetPos = rollingPath[0];
        }
    }

    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        EffectManager.Hide(gameObject, 1f);
        
        if(TargetEnemy != null && TargetEnemy.IsMine())
        {
            TargetEnemy.RemoveTargetingAmmunitions(this);
        }

        myTransform.collider.enabled = false ;

        if(GameModel.PlayerCar != null)
        {
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500)
            {
                SoundManager.PlayClipEnum(SoundClipEnum.snowball_hit, 0f, hittedTarget.carTransform);
            }
        }

    }

    protected override void HitTarget(Car hittedTarget)
    {
        hittedTarget.OnAssBackHit();
        hittedTarget.OnSnowBallHit();


        if (!hittedTarget.HasBlockSnowBall && !hittedTarget.HasBlockAssBack)
        {
            // Damage is DamageAmount * currentSize / maxSize * 2, truncated: 100 at size 2.5 gives
            // 100, and at full size 5 gives 200.
            int damageAmount = (int)(DamageAmount * currentSize / maxSize * 2);

            Shooter.OnTargetHit(hittedTarget, damageAmount, TypeAmmunition);

            if (currentSize < 3)
            {
                SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID);
                EffectManager.HideImmediately(gameObject);

                GameObject fx = EffectManager.ShowEffect(GraphicalEffect.SnowBallExplode, hittedTarget.carTransform.position + Vector3.up * 0.2f); 

                if (TargetEnemy != null && TargetEnemy.IsMine())
                {
                    TargetEnemy.RemoveTargetingAmmunitions(this);
                }

                tempStopFlyCountdown = 0;
            }
            else
            {
                hittedTarget.HammerDown(5f);

                if (NetworkControllerManager.HaveConnected() && Shooter.IsMyNetwork())
                {
                    NetworkControllerManager.OnHitEffectSkill(hittedTarget._networkView.viewID, (int)TargetEffectSkill.HammerDown, 5, NetworkUniqueID);            
                }

                isSlowingDown = true;
                startCheckPointIndex = hittedTarget.CurrentCheckPointTranform.OfficialIndex;

                CalculateFreeRolling();

                if (rollingPath.Count > 0)
                {
                    Destination = rollingPath[0];
                }
                else
                {
                    Destination = myTransform.position + myTransform.forward;
                }                
            }
        }
        else
        {
            SourceSkill.OnBeBlockedAmmo(hittedTarget, NetworkUniqueID);
        }
    }

    /// <summary>
    /// Turns the ball back at its shooter: Target becomes the shooter's car, and the hit car is
    /// Shooter only during _Init, so the start checkpoint is taken from it. isReflected is set
    /// after _Init because _Init resets it to false.
    /// </summary>
    protected override void Reflect(Car hittedTarget)
    {
        Target = Shooter.carTransform;
        Car tempShooter = Shooter;
        Shooter = hittedTarget;

        _Init();

        Shooter = tempShooter;

        isReflected = true;
        
        if (GameModel.PlayerCar != null)
        {
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500)
            {                
                ReflectAnimate(hittedTarget);
            }
        }
    }

    public override void DirectAmmoToTarget(Car victim, float duration)
    {
        base.DirectAmmoToTarget(victim, duration);
        IsRequireTargetObject = true;

        TargetEnemy = victim;
        FlyDuration = duration;

        InitTarget();
    }
}
