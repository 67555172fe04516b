/*
 * Gives a car a shield that blocks one snowball or global snow hit every 60 seconds and stuns
 * other cars that touch it. Both kinds of hit share one cooldown timer, so blocking either starts
 * the wait for both. OnUpdate counts the timer back to 60, then turns the shield mesh and icon
 * back on. Each local decision is sent to the network with its result, and the Multiplay methods
 * apply a received result without sending again. Stuns go through a per-car countdown filled once
 * cars exist, so a stunned car is not stunned again by this shield until its countdown runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Block snow ball and have stun effect
/// </summary>
public class Tank0203Gadget : TankGadgetBase
{
    float blockInterval = 60f;

    /// <summary>
    /// Invulnerable for stun for 3 second
    /// </summary>
    Dictionary<Car, float> invulCountdown;

    public Transform blockShieldTransform;
    Vector3 blockShieldStartSize;
    Vector3 blockShieldStartPosition;
    /// <summary>
    /// Starts at the full interval, so the first snow hit is blocked.
    /// </summary>
    float timeSinceLastBlock = 60f; 
    bool isShieldOn = true;

    Rect globalShieldRect;
    public Texture globalShieldTex;
    public Texture globalShieldGrayTex;
    GUIStyle labelStyle;

    int controlType;
    Car carScriptCollider;

    protected override void _Start ()
    {
        labelStyle = new GUIStyle(GameManager.Skin.label);
        labelStyle.normal.textColor = new Color(1f, 0.7176471f, 0f, 1f);
        UpdateRects(InputManager.ControlType);
        StartCoroutine(CheckFillDictionary());
        // The full size and position are saved so TurnOnShield can restore them.
        blockShieldStartSize = blockShieldTransform.localScale;
        blockShieldStartPosition = blockShieldTransform.localPosition;
    }

    void Update()
    {
        if (controlType != InputManager.ControlType)
        {
            UpdateRects(InputManager.ControlType);
        }
    }

    void UpdateRects(int _typeController)
    {
        controlType = _typeController;

        float squareWidth = Screen.width * 0.07f;
        globalShieldRect = new Rect((Screen.width - squareWidth) / (_typeController==2?4f:2f), Screen.height - squareWidth * 1.2f, squareWidth, squareWidth);
    }

    IEnumerator CheckFillDictionary()
    {
        // Polls once a second until the car list is filled; invulCountdown stays null until then,
        // so OnUpdate and triggers skip the stun logic.
        while(GameModel.AllCars.Count == 0){
            yield return new WaitForSeconds(1f);
        }

        invulCountdown = new Dictionary<Car, float>();
        for (int i = 0; i < GameModel.AllCars.Count; i++) 
        {
            if(GameModel.AllCars[i] != this.parent)
            {
                invulCountdown.Add(GameModel.AllCars[i] , 0f);
            }
        }
    }

    public override void OnUpdate (float deltaTime)
    {
        if(invulCountdown != null)
        {
            // Each call lowers at most one positive countdown, the first the enumeration reaches,
            // then leaves the loop.
            foreach (KeyValuePair<Car, float> item in invulCountdown) 
            {
                Car key = item.Key;
                float value = item.Value;
                if(value > 0f)
                {
                    value -= deltaTime;
                    invulCountdown[key] = value;
                    break;
                }
            }
        }

        // Counts only while on cooldown; reaching 60 s re-arms the shield and grows the mesh back.
        if (timeSinceLastBlock < blockInterval) 
        {
            timeSinceLastBlock += deltaTime;
            if (timeSinceLastBlock >= blockInterval) 
            {
                isShieldOn = true;
                StartCoroutine(TurnOnShield());
            }
        }
    }

    protected override void _OnTriggerEnter(Collider other)
    {
        if(other.transform.root.CompareTag("Car"))
        {
            carScriptCollider = other.transform.root.GetComponent<Car>();
            // Before the dictionary is filled cars are skipped; a car that came later gets its entry now.
            if(invulCountdown != null && carScriptCollider != parent && !invulCountdown.ContainsKey(carScriptCollider))
                invulCountdown.Add(carScriptCollider, 0f);
            // A stun needs a car other than this one whose countdown has reached zero.
            if(invulCountdown != null && carScriptCollider != parent && invulCountdown[carScriptCollider] <= 0f)
            {
                Ailment ailment = new Ailment(1);
                ailment.EffectDuration = 3f;
                carScriptCollider.AddAilment(ailment);
                // Pushes away from a point one unit ahead of this car, scaled by distance; e.g. a
                // car 2 units straight ahead gets 1000 along this car's forward.
                carScriptCollider.carRigidbody.AddForce(1000f *(carScriptCollider.carTransform.position - parent.carTransform.position - parent.carTransform.forward));
                SoundManager.PlayClipEnum(SoundClipEnum.cannon_hit, 0f, carScriptCollider.carTransform);
                invulCountdown[carScriptCollider] = 3f;
            }
        }
    }

	public override void OnSnowBallHit()
	{
        // Blocks only when the shared timer has reached the interval; otherwise the car flag is
        // cleared for this hit.
        if(timeSinceLastBlock >= blockInterval)
        {
            parent.HasBlockSnowBall = true;
            timeSinceLastBlock = 0f;
        
            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;

            isShieldOn = false;
            StartCoroutine(TurnOfShield());
        }
        else
        {
		    parent.HasBlockSnowBall = false;
        }

        // Sent on both outcomes, so the remote side also learns when a hit was not blocked.
        if (NetworkControllerManager.HaveConnected()){
            NetworkControllerManager.OnSnowBallHitMultiply(parent.HasBlockSnowBall, parent._networkView.viewID);
        }
    }

	public override void OnSnowBallHitMultiplay (bool haveBlock)
	{
		// This writes HasBlockSnowBall, as OnSnowBallHit does.
		parent.HasBlockSnowBall = haveBlock;

		// Only a received block restarts the cooldown and hides the shield.
		if(haveBlock)
		{
			timeSinceLastBlock = 0f;
			
			GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
			effectGameObject.transform.parent = parent.carTransform;
			effectGameObject.transform.forward = parent.transform.forward;

            isShieldOn = false;
            StartCoroutine(TurnOfShield());
		}
	}

	public override void OnSnowGlobalHit()
	{
        // Uses the same timer as snowballs, so a blocked snowball also leaves global snow
        // unblocked until 60 s pass.
        if(timeSinceLastBlock >= blockInterval)
        {
            parent.HasBlockSnowGlobal = true;
            timeSinceLastBlock = 0f;
            
            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;

            isShieldOn = false;
            StartCoroutine(TurnOfShield());
        }
        else
        {
		    parent.HasBlockSnowGlobal = false;
        }

        if (NetworkControllerManager.HaveConnected()){
            NetworkControllerManager.OnSnowGlobalHitMultiplay(parent.HasBlockSnowGlobal, parent._networkView.viewID);
        }
    }

    public override void OnSnowGlobalHitMultiplay(bool haveBlock)
    {
        parent.HasBlockSnowGlobal = haveBlock;
        
        if(haveBlock)
        {
            timeSinceLastBlock = 0f;
            
            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;

            isShieldOn = false;
            StartCoroutine(TurnOfShield());
        }
    }

    IEnumerator TurnOfShield()
    {
        // The shield stays up for the 2 s the reflect effect is shown. ResizeOvertime is then
        // asked for a tenth of full size over 0.5 s, and after that the shield moves one unit
        // along the car's forward.
        yield return new WaitForSeconds(2f);
        ResizeOvertime(blockShieldStartSize, blockShieldStartSize / 10f, 0.5f, blockShieldTransform);
        yield return new WaitForSeconds(0.5f);
        blockShieldTransform.position += parent.carTransform.forward;
    }


    IEnumerator TurnOnShield()
    {
        // Undoes the forward shift first, grows back over 0.5 s, then snaps to the saved local
        // position.
        blockShieldTransform.position -= parent.carTransform.forward;
        ResizeOvertime(blockShieldStartSize / 10f, blockShieldStartSize, 0.5f, blockShieldTransform);
        yield return new WaitForSeconds(0.5f);
        blockShieldTransform.localPosition = blockShieldStartPosition;
    }

    void DrawGlobalShieldIcon()
    {
        if(isShieldOn)
        {
            GUI.DrawTexture(globalShieldRect, globalShieldTex);
        }
        else
        {
            GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
            // Shows whole seconds left, e.g. 12.4 s after a block shows 48.
            ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(blockInterval - timeSinceLastBlock).ToString(), labelStyle, Color.black, labelStyle.normal.textColor, 1f);
        }
    }

    protected override void _OnGUI ()
    {
        DrawGlobalShieldIcon();
    }
}
