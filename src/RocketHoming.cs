/*
 * Steers a homing rocket around the track toward a target car and decides whether it hits, is
 * dodged or is removed. Init clears the previous state and calls LaunchFly, which builds a list of
 * waypoints from the shooter's checkpoint to the target's checkpoint with CalculateFlyingPath.
 * Each frame, Flying turns the rocket toward the first waypoint and moves it forward, and drops
 * the waypoint once the rocket is within reach. When the list runs out, it either plans a new path
 * or flies straight at the car. MissTarget runs alongside this and opens a dodge window, and
 * HideRocket is the shared exit that unregisters the rocket and releases any attached small
 * rockets.
 */
using UnityEngine;
using System.Collections.Generic;
public class RocketHoming : BaseAmmunition {

    /// <summary>
    /// Small rockets carried on the model. AttachChild fills this list, and DetachAllChildren plus
    /// a clear empties it again in Init and HideRocket.
    /// </summary>
    List<Transform> childRocketTransforms = new List<Transform>();
    float timeToTravelToNextPoint;
    /// <summary>
    /// Checkpoint index of the target when the current path was planned. Flying compares it with
    /// the target's live index to decide whether to plan again.
    /// </summary>
    int targetCheckPointIndex;
    int startCheckPointIndex;
    public Transform modelTransform;
    /// <summary>
    /// Length of the current leg when it began. GetIncomingCountdown divides by it, so it starts at
    /// 1 rather than 0.
    /// </summary>
    float lastFlypathDistance = 1;
    public float forceFlyUpDuration;

    /// <summary>
    /// Slot offsets for up to three attached small rockets, filled in Init after LaunchFly.
    /// </summary>
    Vector3[] childRocketLocalPoses;
    List<Vector3> flyingPath;

    public bool isGlobal;

    /// <summary>
    /// Angle recorded the first frame a dodge is possible. Zero means nothing has been recorded
    /// yet.
    /// </summary>
    float angleDodge;

    public override void Init() {
        isDodged = false;
        isReflected = false;

        // Any rockets still attached from an earlier use are released and hidden before this
        // rocket is launched again.
        DetachAllChildren();
        for (int i = 0; i < childRocketTransforms.Count; i++) {
            EffectManager.HideImmediately(childRocketTransforms[i].gameObject);
        }
        childRocketTransforms.Clear();
        gravityForce = 10;
        hittedCharacters.Clear();

        IsRequireTargetObject = true;
        HasVerticalMovement = true;

        LaunchFly(Shooter, Target);

        // AttachChild indexes this array, so Init has to run before any child is attached.
        childRocketLocalPoses = new Vector3[3];
        childRocketLocalPoses[0] = new Vector3(1f, 0.5f, 0);
        childRocketLocalPoses[1] = new Vector3(-1f, 0.5f, 0);
        childRocketLocalPoses[2] = new Vector3(0, -1.1f, 0);
    }

    void LaunchFly(Car _shooter, Transform _target) {
        if (_target != null) {
            targetHitPoint = _target.FindChild("hit_point");
            TargetEnemy = _target.GetComponentInChildren<Car>();
        } else {
            Debug.LogError("Lack target");
            return;
        }

        // If the target has no "hit_point" child, the rocket aims at the target transform itself.
        if (targetHitPoint == null) {
            targetHitPoint = _target;
        }

        if (TargetEnemy == null) {
            EffectManager.HideImmediately(gameObject);
        } else {
            // The large duration keeps the rocket flying until it hits, is dodged or is hidden,
            // rather than letting a timer end it.
            FlyDuration = 9999;
            angleDodge = 0;
            timeToReachHighestPos = 0;
            firstVerticalVelocity = 0;

            currentVerticalVelocity = firstVerticalVelocity;
            startCheckPointIndex = _shooter.CurrentCheckPointTranform.ShooterIndex;
            CalculateFlyingPath();

            if (flyingPath.Count > 0) {
                Destination = flyingPath[0];
                lastFlypathDistance = (Destination - myTransform.position).magnitude;
            } else {
                lastFlypathDistance = (Target.position - myTransform.position).magnitude;
            }

            // Only the locally owned target car keeps a list of rockets aimed at it, and
            // HideRocket removes the rocket from that list again.
            if (TargetEnemy.IsMine()) {
                TargetEnemy.AddTargetingAmmunitions(this);
            }
        }
    }

    /// <summary>
    /// Places a waypoint one unit above every second checkpoint between the start and the target.
    /// Example: start 3, target 8 gives i = 5 to 8 with the flag off, on, off, on, so it adds
    /// CheckPointPoses[5] and [7]. If the target is behind the start, the loop runs to the end of
    /// the track and then wraps from 1, and the flag carries across the wrap. Equal indices give an
    /// empty path.
    /// </summary>
    void CalculateFlyingPath() {
        flyingPath = new List<Vector3>();

        if (TargetEnemy == null) {
            Debug.LogError("TargetEnemy is null");
        }

        Checkpoint targetCheckPoint = TargetEnemy.CurrentCheckPointTranform;

        if (startCheckPointIndex < targetCheckPoint.OfficialIndex) {
            bool isNewRocket = false;
            for (int i = startCheckPointIndex + 2; i <= targetCheckPoint.OfficialIndex; i++) {
                if (isNewRocket) {
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up);
                }
                isNewRocket = !isNewRocket;
            }
        } else if (startCheckPointIndex > targetCheckPoint.OfficialIndex) {
            bool isNewRocket = false;
            for (int i = startCheckPointIndex + 2; i < TrackManager.checkPointTransforms.Length; i++) {
                if (isNewRocket) {
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up);
                }
                isNewRocket = !isNewRocket;
            }

            for (int i = 1; i <= targetCheckPoint.OfficialIndex; i++) {
                if (isNewRocket) {
                    flyingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up);
                }
                isNewRocket = !isNewRocket;
            }
        }

        targetCheckPointIndex = TargetEnemy.CurrentCheckPointTranform.OfficialIndex;
    }

    /// <summary>
    /// Estimates how long until impact in arbitrary units. Example: 2 waypoints left, the last one
    /// 200 units from the car, halfway along the current leg: 200*0.01 + 2*0.5 + 0.5*0.5 = 3.25.
    /// </summary>
    public override float GetIncomingCountdown(Car checkingTarget) {
        float nextPathDistance = 0;
        if (flyingPath.Count > 0) {
            nextPathDistance = (checkingTarget.carTransform.position - flyingPath[flyingPath.Count - 1]).magnitude;
        }
        return nextPathDistance * 0.01f + flyingPath.Count * 0.5f + (Destination - myTransform.position).magnitude / lastFlypathDistance * 0.5f;
    }

    protected override void Flying(float _deltaTime) {
        // When the hit is decided over the network, the base class moves the rocket instead of the
        // waypoint logic below.
        if (IsNetworkHit) {
            base.Flying(_deltaTime);
        } else {
            // For the first forceFlyUpDuration seconds the rocket also climbs 2 units per second
            // on top of its normal movement.
            if (forceFlyUpDuration > 0) {
                myTransform.position = myTransform.position + Vector3.up * 2 * _deltaTime;
                forceFlyUpDuration -= _deltaTime;
            }

            // Check if the target is dying or died or disconnected.
            if (TargetEnemy != null) {
                if (TargetEnemy.IsDying || TargetEnemy.IsDied || TargetEnemy.IsDisconnected) {
                    StartedFlying = false;
                    FlyDuration = 0;
                    HideRocket();
                }
            } else {
                StartedFlying = false;
                FlyDuration = 0;
                HideRocket();
                return;
            }

            UpdateLastTargetPos();

            FlyHozirontalDirection = lastTargetPos - myTransform.position;
            Debug.DrawLine(myTransform.position, lastTargetPos, Color.red);
            // The rocket turns gradually toward the aim point and then moves along its own forward
            // axis, so it curves instead of snapping onto the path.
            Utility.SmoothLookAt(20, lastTargetPos, myTransform);

            MissTarget();

            // A squared distance of 2 means about 1.41 units. Below that, the current point counts
            // as reached.
            if (FlyHozirontalDirection.sqrMagnitude >= 2) {
                FlyHozirontalDirection = FlyHozirontalDirection.normalized;
                lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime;
                myTransform.position = myTransform.position + FlyHorizontalSpeed * _deltaTime * myTransform.forward;
            } else {
                if (flyingPath.Count > 0) {
                    flyingPath.RemoveAt(0);
                }

                if (flyingPath.Count > 0) {
                    Destination = flyingPath[0];
                    lastFlypathDistance = (Destination - myTransform.position).magnitude;
                    StartNextPath();
                } else {
                    // The target has moved well away from the checkpoint this path was planned
                    // for, so a new path is planned starting from that old checkpoint.
                    if (IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CurrentCheckPointTranform.OfficialIndex)) {
                        startCheckPointIndex = targetCheckPointIndex;
                        CalculateFlyingPath();

                        if (flyingPath.Count > 0) {
                            Destination = flyingPath[0];
                            lastFlypathDistance = (Destination - myTransform.position).magnitude;
                        }
                    } else {
                        // Only the side with authority (offline, the shooter's owner, or a network
                        // hit) switches to the car itself. Other clients keep planning from
                        // checkpoints.
                        if (PhotonNetwork.connected == false || Shooter.IsMyNetwork() || IsNetworkHit == true) {
                            if (TargetEnemy.HaveTargeted == false && isReflected == false) {
                                // Setting HaveTargeted is what lets MissTarget start the dodge
                                // window. A reflected rocket does not set it.
                                TargetEnemy.HaveTargeted = true;
                            }
                            Destination = TargetEnemy.carTransform.position;

                            lastFlypathDistance = (Destination - myTransform.position).magnitude;
                            StartNextPath();
                        } else {
                            if (IsNetworkHit == false) {
                                CalculateFlyingPath();

                                if (flyingPath.Count > 0) {
                                    Destination = flyingPath[0];
                                    lastFlypathDistance = (Destination - myTransform.position).magnitude;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void StartNextPath() {
        timeToTravelToNextPoint = (Destination - transform.position).magnitude / FlyHorizontalSpeed;
    }

    /// <summary>
    /// Two checkpoints count as separated when they are 5 or more apart and also not close across
    /// the lap wrap. Example: with 20 checkpoints, 2 and 18 differ by 16, which is at least 20 - 4,
    /// so the result is false. 2 and 10 give true.
    /// </summary>
    bool IsSeparatedCheckPoint(int firstIndex, int secondIndex) {
        if (Mathf.Abs(secondIndex - firstIndex) < 5) {
            return false;
        } else if (Mathf.Abs(secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length - 4) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// While waypoints remain, the aim point is the first one. After that, only the side with
    /// authority follows the car through the base class. Otherwise lastTargetPos is left as it is.
    /// </summary>
    protected override void UpdateLastTargetPos() {
        if (flyingPath.Count == 0) {
            if (PhotonNetwork.connected == false || Shooter._networkView.isMine || IsNetworkHit == true) {
                base.UpdateLastTargetPos();
            } else {
                // Wait for network message.
            }
        } else {
            lastTargetPos = flyingPath[0];
        }
    }

    protected override void ReachTargetAnimate(Car hittedTarget) {
        if (hittedTarget == TargetEnemy) {
            if (TargetEnemy.IsMine()) {
                GamePresentation.staticScript.HideDodge();
                isStartDodge = false;
            }
            // When no block flag is set, the effect is parented to the car so it follows it.
            // Otherwise it stays in place one unit above the car.
            if (hittedTarget.HasBlockGlobalAbility == false && hittedTarget.HasBlockRockets == false) {
                GameObject hitEffect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall,
                    hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
                hitEffect.transform.parent = hittedTarget.carTransform;
            } else {
                EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall,
                                hittedTarget.carTransform.position + 1f * Vector3.up, 0.5f);
            }
            HideRocket();

            if (GameModel.PlayerCar != null) {
                // The sound plays only within 100 units of the player's car, compared in squared
                // form.
                if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
                    SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
                }
            }
        } else {
            Debug.LogError("sai cmnr " + hittedTarget.name + ", " + TargetEnemy.name);
        }
    }

    /// <summary>
    /// Shared removal path for hits, dodges and lost targets. Releasing the children first
    /// re-enables their own RocketHomingSmall behaviour before they are hidden.
    /// </summary>
    void HideRocket() {
        if (TargetEnemy != null) {
            if (TargetEnemy.IsMine()) {
                TargetEnemy.RemoveTargetingAmmunitions(this);
            }
        }

        DetachAllChildren();
        for (int i = 0; i < childRocketTransforms.Count; i++) {
            EffectManager.HideImmediately(childRocketTransforms[i].gameObject);
        }
        childRocketTransforms.Clear();

        EffectManager.HideImmediately(gameObject);
    }

    protected override void HitTarget(Car hittedTarget) {
        // A hit that lands while the dodge prompt was showing resets the local player's run of
        // successful dodges.
        if (isStartDodge) {
            if (hittedTarget.IsMine()) {
                GameManager.NumberDodSuccessSequence = 0;
            }
        }

        if (hittedTarget == TargetEnemy) {
            if (isGlobal) {
                bool hitOK = false;
                hittedTarget.OnGlobalHit(out hitOK);
            }
            hittedTarget.OnRocketsHit();
            hittedTarget.OnAssBackHit();

            // Damage and the skill's hit effect apply only when none of the three block flags is
            // set. Otherwise the skill gets the blocked callback.
            if (hittedTarget.HasBlockGlobalAbility == false && hittedTarget.HasBlockRockets == false && hittedTarget.HasBlockAssBack == false) {
                base.HitTarget(hittedTarget);
                SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID);
            } else {
                SourceSkill.OnBeBlockedAmmo(hittedTarget, NetworkUniqueID);
            }
        }
    }

    /// <summary>
    /// Parks a small rocket on the model with its own flight turned off. The Nth child takes slot
    /// N-1. The offset is divided by the model scale's magnitude, so with scale (1,1,1), which is
    /// about 1.732, slot 0 becomes about (0.577, 0.289, 0).
    /// </summary>
    public void AttachChild(Transform childTranform) {
        childRocketTransforms.Add(childTranform);
        childTranform.GetComponent<RocketHomingSmall>().enabled = false;
        childTranform.parent = modelTransform;
        childTranform.localRotation = Quaternion.Euler(Vector3.zero);
        childTranform.localPosition = childRocketLocalPoses[childRocketTransforms.Count - 1] / modelTransform.localScale.magnitude;
    }

    void DetachAllChildren() {
        for (int i = 0; i < childRocketTransforms.Count; i++) {
            childRocketTransforms[i].GetComponent<RocketHomingSmall>().enabled = true;
            childRocketTransforms[i].parent = null;
        }
    }

    protected override void Reflect(Car hittedTarget) {
        // A reflection relaunches the rocket at its own shooter. Init resets isReflected, so it is
        // set again after Init.
        Target = Shooter.carTransform;
        Init();
        isReflected = true;

        if (GameModel.PlayerCar != null) {
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 50 * 50) {
                ReflectAnimate(hittedTarget);
            }
        }
    }

    bool CheckCanMissTarget() {
        if (TargetEnemy.HaveTargeted) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The dodge logic only runs after the rocket has switched to the car itself. The side that
    /// owns the target opens the prompt within 120 units. The dodge succeeds once the angle between
    /// the rocket's heading and the car's reversed forward has moved more than 90 degrees from the
    /// angle recorded the first time.
    /// </summary>
    void MissTarget() {
        if (CheckCanMissTarget()) {
            if (NetworkControllerManager.HaveConnected() == false || (NetworkControllerManager.HaveConnected() && TargetEnemy.IsMyNetwork())) {
                if (Vector3.Distance(myTransform.position, TargetEnemy.carTransform.position) < 120) {
                    if (TargetEnemy.IsMine()) {
                        if (!isStartDodge) {
                            GamePresentation.staticScript.LaunchDodge(DodgeProcess, LeftRightTest.AngleDir(myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up), NetworkUniqueID);
                            isStartDodge = true;
                        }
                    }
                    if (angleDodge != 0 && Mathf.Abs(angleDodge - Vector3.Angle(TargetEnemy.carTransform.forward * -1f, myTransform.forward)) > 90) {
                        if (TargetEnemy.IsMine()) {
                            GamePresentation.staticScript.HideDodge();
                            isStartDodge = false;
                        }

                        DodgeProcess();
                    }
                    else if (angleDodge == 0) {
                        angleDodge = Vector3.Angle(TargetEnemy.carTransform.forward * -1f, myTransform.forward);
                    }
                }
            } else {
                // On a client that does not own the target, the dodge is sent over the network for
                // a human network player within 240 units, once per rocket.
                if (NetworkControllerManager.HaveConnected() == true) {
                    if (TargetEnemy.isNetworkPlayer == true) {
                        if (TargetEnemy.IsAIOnNetwork() == false) {
                            if (Vector3.Distance(myTransform.position, TargetEnemy.carTransform.position) < 120*2) {
                                if (!isStartDodge) {
                                    NetworkControllerManager.NotifyLaunchDodge(NetworkUniqueID, TargetEnemy._networkView.viewID, (int)LeftRightTest.AngleDir(myTransform.forward, TargetEnemy.carTransform.forward, myTransform.up));
                                    isStartDodge = true;
                                }
                            }
                        }
                    }
                }


            }


        }
    }

    public override void LaunchDodgeForMultiplay(float _angleDodge) {
        if (!isStartDodge) {
            GamePresentation.staticScript.LaunchDodge(DodgeProcess, _angleDodge, NetworkUniqueID);
            isStartDodge = true;
        }
    }

    /// <summary>
    /// A successful dodge clears HaveTargeted and stops the flight. It then explodes the rocket
    /// where it is, rather than on the car.
    /// </summary>
    public override void DodgeProcess() {
        isDodged = true;
        TargetEnemy.HaveTargeted = false;
        StartedFlying = false;
        FlyDuration = 0;
        
        GameObject hitEffect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall,
            myTransform.position + 0.5f * Vector3.up, 0.5f);
        

        if (GameModel.PlayerCar != null) {
            if ((hitEffect.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hitEffect.transform);
            }
        }

        HideRocket();
    }

    public override void DirectAmmoToTarget(Car victim, float duration) {
        base.DirectAmmoToTarget(victim, duration);
        IsRequireTargetObject = true;
        TargetEnemy = victim;
        FlyDuration = duration;
        InitTarget();
    }
}
