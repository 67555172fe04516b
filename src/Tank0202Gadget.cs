/*
 * Sets the car's negative-effect block flag once at start and never clears it here. It also
 * dresses the shield mesh in the car's texture and keeps a fixed icon on the HUD.
 */
using UnityEngine;

/// <summary>
/// Block negative effect
/// </summary>
public class Tank0202Gadget : TankGadgetBase
{
    public Transform shield1Transform;

    Rect globalShieldRect;
    Rect globalShieldNumberRect;
    public Texture globalShieldTex;

    int controlType;

    void Start()
    {
        UpdateRects(InputManager.ControlType);
        parent.HasBlockNegativeEffect = true;
        // The shield takes the car's first renderer texture.
        shield1Transform.renderer.material.mainTexture = parent.carRenderers[0].material.mainTexture;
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
        // Icon is 7% of screen width, centred for most control types and a quarter across for type
        // 2.
        globalShieldRect = new Rect((Screen.width - squareWidth) / (_typeController==2?4f:2f), Screen.height - squareWidth * 1.2f, squareWidth, squareWidth);
        globalShieldNumberRect = new Rect(globalShieldRect.x + globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
    }

    void DrawGlobalShieldIcon()
    {
        GUI.DrawTexture(globalShieldRect, globalShieldTex);
    }

    protected override void _OnGUI ()
    {
        DrawGlobalShieldIcon();
    }
}
