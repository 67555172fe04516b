/*
 * Gives a car a rocket shield that can be used once every 30 seconds. On a rocket hit it flags the
 * car as blocking rockets and shows the shield meshes and a reflect effect. After
 * blockGlobalDuration it hides the meshes, and at 30 s it re-arms. timeSinceLastBlockRocket starts
 * at 30, so the shield is ready at once, and Update advances it only below 30.
 */
using UnityEngine;

public class Tank0502Gadget : TankGadgetBase {

	public Transform[] shieldTransform;

	private bool isActive = true;
	private float blockGlobalDuration = 5;
	private float timeSinceLastBlockRocket = 30;

	private Rect globalShieldRect;
	public Texture globalShieldTex;
    private int controlType;

	void Start () {
        UpdateRects(InputManager.ControlType);
		for (int i=0; i<shieldTransform.Length; i++)
			shieldTransform[i].renderer.enabled = false;
	}

    void UpdateRects(int _typeController)
    {
        controlType = _typeController;
        float baseSize = Screen.width * 0.07f;
        globalShieldRect = new Rect((Screen.width - baseSize) / (_typeController == 2 ? 4f : 2f), Screen.height - baseSize*1.2f, baseSize, baseSize);
    }

	void Update () {
		// Timeline after a block: from just past 5 s the meshes are hidden every frame, and at 30
		// s isActive returns so the next rocket is blocked.
		if (timeSinceLastBlockRocket < 30) {
			timeSinceLastBlockRocket += Time.deltaTime;
			
			if (timeSinceLastBlockRocket > blockGlobalDuration) {
				for (int i=0; i<shieldTransform.Length; i++)
					shieldTransform[i].renderer.enabled = false;
			}
			if (timeSinceLastBlockRocket >= 30) {
				isActive = true;
			}
		}
        if (controlType != InputManager.ControlType)
        {
            UpdateRects(InputManager.ControlType);
        }
	}

	/// <summary>
	/// When the shield is spent, HasBlockRockets is cleared so this rocket hit is not blocked.
	/// </summary>
	public override void OnRocketsHit () {
		if (isActive) {
			parent.HasBlockRockets = true;
			isActive = false;
			timeSinceLastBlockRocket = 0;

			for (int i=0; i<shieldTransform.Length; i++)
				shieldTransform[i].renderer.enabled = true;

			GameObject vfx = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			vfx.transform.parent = parent.carTransform;
			vfx.transform.forward = parent.transform.forward;

			if (NetworkControllerManager.HaveConnected()) {
				NetworkControllerManager.OnRocketsHitMultiplay(parent._networkView.viewID);
			}
		}
		else {
			parent.HasBlockRockets = false;
		}
	}
	
	public override void OnRocketsHitMultiplay () {
		// A remote copy checks parent.HasBlockRockets rather than isActive before mirroring the
		// block.
		if (!parent.HasBlockRockets) {
			parent.HasBlockRockets = true;
			isActive = false;
			timeSinceLastBlockRocket = 0;
			
			for (int i=0; i<shieldTransform.Length; i++)
				shieldTransform[i].renderer.enabled = true;
			
			GameObject vfx = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			vfx.transform.parent = parent.carTransform;
			vfx.transform.forward = parent.transform.forward;
		}
	}

	void DrawGlobalShieldIcon() {
		// The icon is shown only while the shield is ready.
		if (isActive) {
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
		}
	}

	protected override void _OnGUI () {
		DrawGlobalShieldIcon();
	}

}
