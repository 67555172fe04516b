/*
 * Gives one car two abilities: a nitro that flies it along the track for a fixed time, and a
 * limited shield against global hits. On nitro, the car follows a list of checkpoint positions by
 * direct transform moves. OnUpdate advances the timers, ending the nitro visuals first and the
 * autopilot half a second later. A global hit starts a timed block if charges remain, and a
 * received network message applies the same block through OnGlobalHitMultiplay. The HUD shows the
 * remaining charges beside a shield icon, and UpdateRects places it again whenever the input
 * control type changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flying(use nitro) and block damage from global item
/// </summary>
public class Tank0102Gadget : TankGadgetBase
{
    /// <summary>
    /// Autopilot lasts 2.5 s; at flySpeed 50 units per second that covers about 125 units of path.
    /// </summary>
    float flyDuration = 2.5f;
    float flySpeed = 50f;

    /// <summary>
    /// Filled by CalculateFlyingPath and consumed from the front by SetFlyTarget, one entry per
    /// reached target.
    /// </summary>
    List<Vector3> flyingPath;
    bool isAutomaticControl;
    bool isNitroFiring;
    float timeSinceStartFlying;
    Vector3 targetFlyPoint;
    Vector3 flyDirection;
    bool isSpeedCamera;
    List<ParticleSystem> allParticleSystems = new List<ParticleSystem>();

    public GameObject[] nitroObj;

	bool isBlockingGlobal;
	float timeSinceStartBlocking;

	/// <summary>
	/// Charges start at 3 and are only decremented in this class; each block lasts
	/// blockGlobalDuration seconds.
	/// </summary>
	int numberOfBlockTimesLeft = 3;
	float blockGlobalDuration = 5f;

    Rect globalShieldRect;
    Rect globalShieldNumberRect;
    public Texture globalShieldTex;
    GUIStyle labelStyle;

    int controlType;


    protected override void _Start ()
    {
        labelStyle = new GUIStyle(GameManager.Skin.label);
        labelStyle.normal.textColor = new Color(1f, 0.7176471f, 0f, 1f);
        // Collects every particle system under the nitro objects and mutes them, so the flames
        // show only while nitro is firing.
        foreach (GameObject item in nitroObj) 
		{
            allParticleSystems.AddRange(item.GetComponentsInChildren<ParticleSystem>());
        }
        foreach (ParticleSystem item in allParticleSystems) 
		{
            item.enableEmission = false;
        }
        
        UpdateRects(InputManager.ControlType);
    }

    void UpdateRects(int _typeController)
    {
        controlType = _typeController;

        float squareWidth = Screen.width * 0.05f;
        // Icon is 5% of screen width, centred for most control types and a quarter across for type
        // 2; e.g. width 1000 gives a 50 px square at x 475 (or 237.5 for type 2), 60 px above the
        // bottom edge.
        globalShieldRect = new Rect((Screen.width - squareWidth) / (_typeController==2?4f:2f), Screen.height - squareWidth * 1.2f, squareWidth, squareWidth);
        // The charge count sits in a same-sized box directly to the right of the icon.
        globalShieldNumberRect = new Rect(globalShieldRect.x + globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
    }

    public override void OnNitroActivation (out bool shouldOverrideNitroEffect)
    {
        shouldOverrideNitroEffect = true;

        if(parent.IsMine())
        {
            CameraControl.SmoothChangeFOV(80f);
            isSpeedCamera = true;
        }

        isNitroFiring = true;
        // The ailment lasts 2 s, so it ends together with the nitro visuals at flyDuration - 0.5.
        Ailment nitroAilment = new Ailment(10);
        nitroAilment.EffectDuration = flyDuration - 0.5f;
        parent.AddAilment(nitroAilment);

        // Physics is frozen only on the master client or outside a room, because the flight sets
        // the transform position directly each frame.
        if (!PhotonNetwork.isNonMasterClientInRoom)
        {
            parent.carRigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }

        // The path must exist before SetFlyTarget runs, because SetFlyTarget reads its first
        // entry.
        CalculateFlyingPath();
        isAutomaticControl = true;
        timeSinceStartFlying = 0f;
        SetFlyTarget();

        if(parent.IsMine())
        {
            GameObject speedEffect = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, parent.carTransform.position + Vector3.up, flyDuration);
            speedEffect.transform.parent = parent.carTransform;
            speedEffect.transform.forward = parent.carTransform.forward;
        }

        foreach (ParticleSystem item in allParticleSystems) 
		{
            item.enableEmission = true;
        }
    }

    void CalculateFlyingPath()
    {
        flyingPath = new List<Vector3>();
        // Starts from the checkpoint after the current one and records the 40 that follow it, each
        // lifted one unit, so the first target is two checkpoints ahead.
        Checkpoint pathPoint = parent.CurrentCheckPointTranform.GetNextCheckPoint();
        for (int i = 0; i < 40; i++) 
		{
            Checkpoint nextPathPoint = pathPoint.GetNextCheckPoint();
            flyingPath.Add(nextPathPoint.transform.position + Vector3.up);

            Debug.DrawLine(pathPoint.transform.position, nextPathPoint.transform.position);
            pathPoint = nextPathPoint;
        }
    }

    void SetFlyTarget()
    {
        targetFlyPoint = flyingPath[0];
        // The direction is fixed when a target is chosen and is not updated while flying toward
        // it.
        flyDirection = (targetFlyPoint - parent.carTransform.position).normalized;

        flyingPath.RemoveAt(0);
    }

    public override void OnUpdate (float deltaTime)
    {
        if (isAutomaticControl)
        {
            Flying(deltaTime);
            timeSinceStartFlying += deltaTime;
            // Nitro ends at 2.0 s (particles, FOV, constraints) while the autopilot keeps moving
            // the car until 2.5 s.
            if (timeSinceStartFlying >= flyDuration) 
			{
                isAutomaticControl = false;
            }
            if (timeSinceStartFlying >= flyDuration - 0.5f && isNitroFiring) 
			{
                isNitroFiring = false;
                isSpeedCamera = false;
                DisableFlyingNitro();
            }
        }

		if(isBlockingGlobal)
		{
			timeSinceStartBlocking += deltaTime;
			// The block expires after blockGlobalDuration seconds; only then can OnGlobalHit start
			// another one.
			if(timeSinceStartBlocking > blockGlobalDuration)
			{
				DisableGlobalShield();
			}
		}

        // Rebuilds the HUD rects when the control type changes at runtime.
        if (controlType != InputManager.ControlType)
        {
            UpdateRects(InputManager.ControlType);
        }
    }

    void DisableFlyingNitro()
    {
        if(parent.IsMine())
        {
            isSpeedCamera = false;
            CameraControl.SmoothChangeFOV(60f);
        }

        if (!PhotonNetwork.isNonMasterClientInRoom)
        {
            parent.carRigidbody.constraints = RigidbodyConstraints.None;
        }
        foreach (ParticleSystem item in allParticleSystems) 
		{
            item.enableEmission = false;
        }
    }

    void Flying(float deltaTime)
    {
        Debug.DrawLine(parent.carTransform.position, targetFlyPoint, Color.yellow);
        Debug.DrawRay(parent.carTransform.position, flySpeed * deltaTime * flyDirection, Color.red);

        // Switches target when the remaining distance is shorter than this frame's step; e.g. at
        // 50 units/s and 0.02 s the step is 1 unit, so a target within 1 unit is dropped and this
        // frame moves toward the next one.
        if ((targetFlyPoint - parent.carTransform.position).sqrMagnitude < (flySpeed * deltaTime * flyDirection).sqrMagnitude) 
		{
            SetFlyTarget();
        }
        parent.carTransform.position += flySpeed * deltaTime * flyDirection;
        // Turns the car toward the travel direction with damping factor 5 rather than snapping.
        Utility.DampedRotate(5f, flyDirection, parent.gameObject);
    }

    public override void OnGlobalHit (out bool isBlocked)
    {
		// Blocks only with charges left and no block active, so a second global hit inside the 5 s
		// window reports not blocked and uses no charge.
		if(numberOfBlockTimesLeft > 0 && !isBlockingGlobal)
		{
			parent.HasBlockGlobalAbility = true;
			isBlockingGlobal = true;
			timeSinceStartBlocking = 0f;
			numberOfBlockTimesLeft--;

			GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			effectGameObject.transform.parent = parent.carTransform;
			effectGameObject.transform.forward = parent.transform.forward;

            isBlocked = true;

            // Only this local path broadcasts; OnGlobalHitMultiplay, the receiving side, does not
            // send again.
            if (NetworkControllerManager.HaveConnected()){
                NetworkControllerManager.OnGlobalHitMultiplay(parent._networkView.viewID);
            }
		}
		else
		{
            isBlocked = false;
		}
    }

    public override void OnGlobalHitMultiplay ()
    {
        // Mirrors a remote block: starts one whenever none is active and takes one charge, without
        // returning a result.
        if (!isBlockingGlobal) {
            parent.HasBlockGlobalAbility = true;
            numberOfBlockTimesLeft --;
            isBlockingGlobal = true;
            timeSinceStartBlocking = 0f;

            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;
        }
    }
    void DisableGlobalShield()
    {
        isBlockingGlobal = false;
        parent.HasBlockGlobalAbility = false;
    }

    void DrawGlobalShieldIcon()
    {
        // The icon and its "x" count disappear once charges reach zero.
        if(numberOfBlockTimesLeft>0){
            GUI.DrawTexture(globalShieldRect, globalShieldTex);
            ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x" + numberOfBlockTimesLeft.ToString(), labelStyle, Color.black, labelStyle.normal.textColor, 1f);
            
        }
    }

    protected override void _OnGUI ()
    {
        // The icon is drawn only after the game has started.
        if (GameModel.IsGameStarted){
            DrawGlobalShieldIcon();
        }
    }
}
