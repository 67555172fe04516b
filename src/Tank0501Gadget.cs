/*
 * Lets a car block up to two global hits. Each block opens a window of blockGlobalDuration seconds
 * with a reflect effect. OnGlobalHit decides the block locally and relays it over the network, and
 * OnGlobalHitMultiplay applies the same state on other instances. OnUpdate closes the window when
 * time runs out. The remaining charges are drawn as an icon whose rects are rebuilt when the input
 * control type changes.
 */
using UnityEngine;

public class Tank0501Gadget : TankGadgetBase {

	private bool isBlockingGlobal = false;
	private float timeSinceStartBlocking;

	public Transform shieldTransform;

	private int numberOfBlockTimesLeft = 2;
	private float blockGlobalDuration = 5;

	private Rect globalShieldRect;
	private Rect globalShieldNumberRect;
	public Texture globalShieldTex;
	private GUIStyle labelStyle;

    private int controlType;

	protected override void _Start () {

		labelStyle = new GUIStyle(GameManager.Skin.label );
		// Components are written on a 0–255 scale and divided by 255, because Color takes values
		// from 0 to 1.
		labelStyle.normal.textColor = new Color(255/255f, 183/255f, 0/255f, 255/255f);

        UpdateRects(InputManager.ControlType);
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
        float baseSize = Screen.width * 0.07f;
        // Control type 2 moves the icon to a quarter of the free width instead of the centre.
        // Example: width 1000 gives baseSize 70 and x = 930/2 = 465, or 232.5 for type 2; y sits
        // 84 px above the bottom.
        globalShieldRect = new Rect((Screen.width - baseSize) / (_typeController == 2 ? 4f : 2f), Screen.height - baseSize*1.2f, baseSize, baseSize);
        // The charge label uses an icon-sized rect directly to the right of the icon.
        globalShieldNumberRect = new Rect(globalShieldRect.x + globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
    }
	
	public override void OnUpdate (float deltaTime) {

		if (isBlockingGlobal) {
			timeSinceStartBlocking += deltaTime;
			if (timeSinceStartBlocking > blockGlobalDuration) {
				DisableGlobalShield();
			}
		}
	}

    public override void OnGlobalHit (out bool isBlocked) {
		// A hit that arrives while a window is already open is reported as not blocked and spends
		// no charge.
		if (numberOfBlockTimesLeft > 0 && !isBlockingGlobal) {
			parent.HasBlockGlobalAbility = true;
			isBlockingGlobal = true;
			timeSinceStartBlocking = 0;
			numberOfBlockTimesLeft--;
			
			GameObject vfx = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			vfx.transform.parent = parent.carTransform;
			vfx.transform.forward = parent.transform.forward;

			isBlocked = true;

			if (NetworkControllerManager.HaveConnected()) {
				NetworkControllerManager.OnGlobalHitMultiplay(parent._networkView.viewID);
			}
		}
		else {
			isBlocked = false;
		}
	}
	
	public override void OnGlobalHitMultiplay () {
		// Only the open-window check is made here; the charge count is decremented without
		// checking it.
		if (!isBlockingGlobal) {
			parent.HasBlockGlobalAbility = true;
			isBlockingGlobal = true;
			timeSinceStartBlocking = 0;
			numberOfBlockTimesLeft--;
			
			GameObject vfx = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			vfx.transform.parent = parent.carTransform;
			vfx.transform.forward = parent.transform.forward;
		}
	}

	void DisableGlobalShield () {
		isBlockingGlobal = false;
		parent.HasBlockGlobalAbility = false;
	}

	void DrawGlobalShieldIcon () {
		if (numberOfBlockTimesLeft > 0) {
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
			// Shows the remaining charges as, for example, "x2".
			ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x" + numberOfBlockTimesLeft.ToString(), labelStyle, Color.black);
		}
	}
	
	protected override void _OnGUI() {
		// The base class already limits drawing to the local car; this also waits for the game to
		// start.
		if (GameModel.IsGameStarted) {
			DrawGlobalShieldIcon();
		}
	}

}
