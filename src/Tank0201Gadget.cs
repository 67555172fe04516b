/*
 * Gives a car two blocks against hits from behind, with shield meshes and a HUD counter.
 * OnAssBackHit decides each hit by setting HasBlockAssBack on the car. When it blocks, it sends
 * the car's view ID to the network. OnAssBackHitMultiplay applies the same block without sending.
 * UpdateRects places the icon again when the control type changes.
 */
using UnityEngine;

/// <summary>
/// Block ass back event
/// </summary>
public class Tank0201Gadget : TankGadgetBase
{
    public Transform shieldFrontTransform;
    public Transform shieldBackTransform;

    Rect globalShieldRect;
    Rect globalShieldNumberRect;
    public Texture globalShieldTex;
    GUIStyle labelStyle;

    int controlType;

    int numberOfBlockTimesLeft = 2;
    float blockGlobalDuration = 5f;

    void Start()
    {
        labelStyle = new GUIStyle(GameManager.Skin.label);
        labelStyle.normal.textColor = new Color(1f, 0.7176471f, 0f, 1f);
        UpdateRects(InputManager.ControlType);

        // Both shield meshes take the texture of the car's first renderer, so they match its
        // paint.
        shieldFrontTransform.renderer.material.mainTexture = parent.carRenderers[0].material.mainTexture;
        shieldBackTransform.renderer.material.mainTexture = parent.carRenderers[0].material.mainTexture;
    }

    void UpdateRects(int _typeController)
    {
        controlType = _typeController;

        // Icon is 7% of screen width; e.g. width 1000 gives 70 px at x 465 (centred) or 232.5 for
        // control type 2, 84 px above the bottom.
        float squareWidth = Screen.width * 0.07f;
        globalShieldRect = new Rect((Screen.width - squareWidth) / (_typeController==2?4f:2f), Screen.height - squareWidth * 1.2f, squareWidth, squareWidth);
        globalShieldNumberRect = new Rect(globalShieldRect.x + globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
    }

    void Update()
    {
        if (controlType != InputManager.ControlType)
        {
            UpdateRects(InputManager.ControlType);
        }
    }


    public override void OnAssBackHit ()
    {
        // The car flag is set on every hit; in this class it is cleared only when a hit arrives
        // with no blocks left, e.g. the third hit.
        if(numberOfBlockTimesLeft > 0)
        {
			parent.HasBlockAssBack = true;
			numberOfBlockTimesLeft--;
			
			GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			effectGameObject.transform.parent = parent.carTransform;
			effectGameObject.transform.forward = parent.transform.forward;

            if (NetworkControllerManager.HaveConnected()){
                NetworkControllerManager.OnAssBackHitMultiplay(parent._networkView.viewID);
            }
		}
        else
        { 
		    parent.HasBlockAssBack = false;
        }
	}

    public override void OnAssBackHitMultiplay()
    {
        // Applies a block received from the network: takes one from the count and shows the
        // effect, as the local path does when it blocks.
        parent.HasBlockAssBack = true;
        numberOfBlockTimesLeft--;

        GameObject effectGameObject = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
        effectGameObject.transform.parent = parent.carTransform;
        effectGameObject.transform.forward = parent.transform.forward;
    }

    void DrawGlobalShieldIcon()
    {
        if(numberOfBlockTimesLeft > 0)
        {
            GUI.DrawTexture(globalShieldRect, globalShieldTex);
            // The count is drawn to the right of the icon, like "x2", and both disappear when none
            // are left.
            ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x" + numberOfBlockTimesLeft.ToString(), labelStyle, Color.black);
        }
    }

    protected override void _OnGUI ()
    {
        DrawGlobalShieldIcon();
    }
}
