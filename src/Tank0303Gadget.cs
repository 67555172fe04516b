/*
 * Runs a shield that blocks the first hit after it is ready and all hits for the next 5 seconds.
 * It recharges 45 seconds after each block. The timer starts at 0 and isActive starts false, so
 * the first charge takes the full 45 seconds. Update hides the meshes after the window, animates
 * their textures and re-arms the shield. OnAnythingHit and OnAnythingHitMultiplay open the window
 * locally and on remote instances.
 */
using System;
using UnityEngine;

public class Tank0303Gadget : TankGadgetBase {
	public Transform[]		shieldTransform;

	private float			changeTexInterval		= 0.25f;
	private float			blockGlobalDuration		= 5.0f;

	private bool			isActive;
	private Rect			globalShieldRect;
	public Texture			globalShieldTex;
	public Texture			globalShieldGrayTex;
	private GUIStyle		labelStyle;
	private int				controlType;
	
	public Texture[]		lightingTexs;
	private float[]			timeSinceLastChangeTexs;
	private int[]			texsIndex;
	private int				texCount;

	private float			timeSinceLastBlockRocket;
	/// <summary>
	/// Because the timer starts at 0, it is inside the 5 second range at startup. This flag keeps
	/// hits then from being blocked until a real block has happened.
	/// </summary>
	private bool			hasBlockWindow;

	// Use this for initialization
	private void Start () {
		labelStyle					= new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f / 255f, 183f / 255f, 0f / 255f, 1f);
		
		UpdateRects(InputManager.ControlType);

		texCount					= lightingTexs.Length;
		texsIndex					= new int[shieldTransform.Length];
		timeSinceLastChangeTexs		= new float[shieldTransform.Length];

		for (int i = 0; i < shieldTransform.Length; i++) {
			shieldTransform[i].renderer.enabled		= false;
			// A random phase from 0 to 1 spreads the texture switches across the meshes.
			timeSinceLastChangeTexs[i]				= UnityEngine.Random.value;
		}
	}

	private void UpdateRects (int _typeController) {
		controlType				= _typeController;
		float _iconSize			= Screen.width * 0.07f;
		globalShieldRect		= new Rect((Screen.width - _iconSize) / (_typeController == 2 ? 4f : 2f), Screen.height - _iconSize * 1.2f, _iconSize, _iconSize);
	}
	
	// Update is called once per frame
	private void Update () {
		if (timeSinceLastBlockRocket < 45f) {
			timeSinceLastBlockRocket	+= Time.deltaTime;

			if (timeSinceLastBlockRocket > blockGlobalDuration) {
				for (int i = 0; i < shieldTransform.Length; i++) {
					shieldTransform[i].renderer.enabled	= false;
				}
			}
			// Re-arms exactly when 45 seconds have passed. Counting stops there, so the timer
			// stays at 45 or slightly above.
			if (timeSinceLastBlockRocket >= 45f) {
				isActive				= true;
			}
		}

		// This also runs during the first 5 seconds after startup, while the meshes are still
		// hidden by Start.
		if (timeSinceLastBlockRocket <= blockGlobalDuration) {
			for (int i = 0; i < timeSinceLastChangeTexs.Length; i++) {
				timeSinceLastChangeTexs[i]	+= Time.deltaTime;
				
				if (timeSinceLastChangeTexs[i] >= changeTexInterval) {
					timeSinceLastChangeTexs[i]	-= changeTexInterval;
					
					int _nextIndex				= texsIndex[i] + 1;
					
					// The index wraps to 0 after the last texture, so the cycle repeats for as
					// long as the window lasts.
					if (_nextIndex >= texCount)
						_nextIndex				= 0;
					
					texsIndex[i]				= _nextIndex;
					shieldTransform[i].renderer.material.mainTexture	= lightingTexs[_nextIndex];
				}
			}
		}

		if (controlType != InputManager.ControlType)		UpdateRects(InputManager.ControlType);
	}

	public override void OnAnythingHit (out bool isBlocked) {
		// Inside an open window, hits are blocked without restarting the timer.
		if (hasBlockWindow && timeSinceLastBlockRocket < blockGlobalDuration) {
			isBlocked					= true;
		} else if (isActive) {
			isBlocked					= true;
			isActive					= false;
			hasBlockWindow				= true;
			// The window and the 45 second recharge both count from this reset.
			timeSinceLastBlockRocket	= 0f;
			for (int i = 0; i < shieldTransform.Length; i++) {
				shieldTransform[i].renderer.enabled	= true;
			}

			if (NetworkControllerManager.HaveConnected()) {
				// Forwards the block by the parent's view ID so other instances can replay it.
				NetworkControllerManager.OnAnythingHitMultiplay(parent._networkView.viewID);
			}
		} else {
			isBlocked					= false;
		}
	}

	public override void OnAnythingHitMultiplay () {
		// A replay during a running window changes nothing.
		if (timeSinceLastBlockRocket >= blockGlobalDuration) {
			isActive					= false;
			hasBlockWindow				= true;
			timeSinceLastBlockRocket	= 0f;
			
			for (int i = 0; i < shieldTransform.Length; i++) {
				shieldTransform[i].renderer.enabled	= true;
			}
		}
	}

	private void DrawGlobalShieldIcon () {
		if (isActive)				GUI.DrawTexture(globalShieldRect, globalShieldTex);
		else {
			GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
			// Whole seconds until recharge, for example 45 − 10.4 is shown as 35.
			ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(45f - timeSinceLastBlockRocket).ToString(), labelStyle, Color.black);
		}
	}

	protected override void _OnGUI () {
		DrawGlobalShieldIcon();
	}
}
