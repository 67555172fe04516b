/*
 * Lets a car block one hit every 15 seconds and drives the animated gun of its upgraded weapon.
 * OnAnythingHit, or its network mirror, spends the block and zeroes a timer that Update counts
 * back up to 15, when the block returns. The HUD shows a coloured icon when the block is ready and
 * a grey one with the seconds left otherwise. The gun object stays hidden until OnLaunchGun shows
 * it, plays a clip and after 0.3 s attaches fire-breath effects to the car. OnActivated with
 * UpgradeGun plays another clip and hides the gun again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Block Rocket
/// </summary>
public class Tank0104Gadget : TankGadgetBase
{
    bool isActive = true;
    /// <summary>
    /// Starts at the full 15 s, so Update does nothing until a block resets it to zero.
    /// </summary>
    float timeSinceLastBlockRocket = 15f;

    Rect globalShieldRect;
    public Texture globalShieldTex;
    public Texture globalShieldGrayTex;
    int controlType;

    public Transform gunTransform;
    GUIStyle labelStyle;

    void Start()
    {
        labelStyle = new GUIStyle(GameManager.Skin.label);
        labelStyle.normal.textColor = new Color(1f, 0.7176471f, 0f, 1f);

        UpdateRects(InputManager.ControlType);

        // The gun stays hidden until OnLaunchGun makes it visible.
        gunTransform.gameObject.SetActive(false);
    }

    void UpdateRects(int _typeController)
    {
        controlType = _typeController;

        float squareWidth = Screen.width * 0.05f;
        // Square is 5% of screen width, centred for most control types and a quarter across for
        // type 2.
        globalShieldRect = new Rect((Screen.width - squareWidth) / (_typeController==2?4f:2f), Screen.height - squareWidth * 1.2f, squareWidth, squareWidth);
    }

    void Update()
    {
        if (timeSinceLastBlockRocket < 15f) 
		{
            timeSinceLastBlockRocket += Time.deltaTime;
            if (timeSinceLastBlockRocket >= 15f) 
			{
                isActive = true;
            }
        }
        
        if (controlType != InputManager.ControlType)
        {
            UpdateRects(InputManager.ControlType);
        }
    }

    public override void OnAnythingHit (out bool isBlocked)
    {
        // While the block is on cooldown the hit goes through and no network message is sent.
        if (isActive) 
		{
            isBlocked = true;
            isActive = false;
            timeSinceLastBlockRocket = 0f;

            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;
            if (NetworkControllerManager.HaveConnected()){
                NetworkControllerManager.OnAnythingHitMultiplay(parent._networkView.viewID);
            }
        }
        else
        {
            isBlocked = false;
        }
    }

    /// <summary>
    /// Remote copy of a block: same cooldown and effect, but no out result and no further
    /// broadcast.
    /// </summary>
    public override void OnAnythingHitMultiplay()
    {
        if (isActive)
        {
            isActive = false;
            timeSinceLastBlockRocket = 0f;

            GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
            effectGameObject.transform.parent = parent.carTransform;
            effectGameObject.transform.forward = parent.transform.forward;
        }
    }

    void DrawGlobalShieldIcon()
    {
        if(isActive)
        {
            GUI.DrawTexture(globalShieldRect, globalShieldTex);
        }
        else
        {
            GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
            // Seconds left are rounded, e.g. 3.6 s after a block shows 11.
            ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(15f - timeSinceLastBlockRocket).ToString(), labelStyle, Color.black, labelStyle.normal.textColor, 1f);
        }
    }

    protected override void _OnGUI ()
    {
        DrawGlobalShieldIcon();
    }

    public override void OnActivated (TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
    {
        if (gadgetNumber == TankGadgetBase.GadgetType.UpgradeGun)
        {
            StartCoroutine(IEOnActivatedGun());
        }
    }

    IEnumerator IEOnActivatedGun()
    {
        if (gunTransform.animation != null)
        {
            gunTransform.animation.Play("anim_ket thuc ");
        }

        // Gives the clip 0.3 s before the gun object is hidden.
        yield return new WaitForSeconds(0.3f);
        gunTransform.gameObject.SetActive(false);
    }

    public override void OnLaunchGun()
    {
        gunTransform.gameObject.SetActive(true);
        StartCoroutine(IEOnLaunchGun());
    }

    IEnumerator IEOnLaunchGun()
    {
        if (gunTransform.animation != null)
		{
            gunTransform.animation.Play("anim_ xuat ");
        }

        yield return new WaitForSeconds(0.3f);

        // Both effects last 15 s and are parented to the car so they travel with it; the
        // FireBreath script is given this car through Init.
        GameObject fireBreathrObj = EffectManager.ShowEffect(GraphicalEffect.FireBreath, parent.carTransform.position + parent.carTransform.forward*0.7f + parent.carTransform.up*0.4f, 15f);
        GameObject fireBreathFxObj = EffectManager.ShowEffect(GraphicalEffect.FireBreathFX, gunTransform.position + gunTransform.up * 1.5f, 15f);
        fireBreathFxObj.transform.parent = parent.carTransform;
        fireBreathFxObj.transform.forward = parent.carTransform.forward;
        fireBreathFxObj.transform.localPosition = new Vector3(0.5f, 0.77f, -0.045f);
        
        fireBreathrObj.transform.parent = parent.carTransform;
        fireBreathrObj.transform.localEulerAngles = new Vector3(0,270,0);
        FireBreath _fireBreathScript = fireBreathrObj.GetComponent<FireBreath>();
        _fireBreathScript.Init(parent);
    }

    public override bool HaveUpgradeGun()
    {
        return true;
    }
}
