/*
 * Runs a rechargeable shield. When it is ready, the next hit is blocked and every hit in the
 * following 5 seconds is blocked too. Recharge takes 30 seconds, counted from the block that
 * opened the window. Update advances the shared timer, hides the shield meshes after the window
 * and animates their textures during it. It re-arms at 30 seconds. OnAnythingHit decides blocking
 * and, when connected, forwards the block through NetworkControllerManager. OnAnythingHitMultiplay
 * replays the timer and visuals on another instance.
 */
using System;
using UnityEngine;

public class Tank0302Gadget : TankGadgetBase {
	public Transform[]		shieldTransform;

	private float			changeTexInterval		= 0.25f;
	private float			blockGlobalDuration		= 5.0f;

	private bool			isActive				= true;
	private Rect			globalShieldRect;
	public Texture			globalShieldTex;
	public Texture			globalShieldGrayTex;

	public Texture[]		lightingTexs;
	private float[]			timeSinceLastChangeTexs;
	private int[]			texsIndex;
	private int				texCount;

	/// <summary>
	/// Starting at 30 makes the shield ready at once. Update does not count, and the block window
	/// check fails until the first block.
	/// </summary>
	private float			timeSinceLastBlockRocket		= 30f;
	private GUIStyle		labelStyle;
	private int				controlType;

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
			// A random starting phase from 0 to 1 keeps the meshes from switching textures in
			// step.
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
		if (timeSinceLastBlockRocket < 30f) {
			timeSinceLastBlockRocket	+= Time.deltaTime;

			// After the 5 second window the meshes are hidden on every frame until the recharge
			// completes.
			if (timeSinceLastBlockRocket > blockGlobalDuration) {
				for (int i = 0; i < shieldTransform.Length; i++) {
					shieldTransform[i].renderer.enabled	= false;
				}
			}
			if (timeSinceLastBlockRocket >= 30f) {
				isActive				= true;
			}
		}

		// Textures cycle only inside the window. Example with 4 textures: a mesh shows indices 1,
		// 2, 3, 0, and so on.
		if (timeSinceLastBlockRocket <= blockGlobalDuration) {
			for (int i = 0; i < timeSinceLastChangeTexs.Length; i++) {
				timeSinceLastChangeTexs[i]	+= Time.deltaTime;
				
				if (timeSinceLastChangeTexs[i] >= changeTexInterval) {
					timeSinceLastChangeTexs[i]	-= changeTexInterval;
					
					int _nextIndex				= texsIndex[i] + 1;
					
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
		// Hits inside the window are blocked without resetting the timer, so the window is not
		// extended.
		if (timeSinceLastBlockRocket < blockGlobalDuration) {
			isBlocked					= true;
		} else if (isActive) {
			isBlocked					= true;
			isActive					= false;
			timeSinceLastBlockRocket	= 0f;
			for (int i = 0; i < shieldTransform.Length; i++) {
				shieldTransform[i].renderer.enabled	= true;
			}

			if (NetworkControllerManager.HaveConnected()) {
				// The parent's network view ID is sent so other instances can call
				// OnAnythingHitMultiplay.
				NetworkControllerManager.OnAnythingHitMultiplay(parent._networkView.viewID);
			}
		} else {
			isBlocked					= false;
		}
	}

	public override void OnAnythingHitMultiplay () {
		// A remote replay is ignored while a window is already running. It does not set any block
		// result.
		if (timeSinceLastBlockRocket >= blockGlobalDuration) {
			isActive					= false;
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
			// The countdown is 30 minus the timer, for example 30 − 12.3 is shown as 12.
			ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(30f - timeSinceLastBlockRocket).ToString(), labelStyle, Color.black, labelStyle.normal.textColor, 1f);
		}
	}

	protected override void _OnGUI () {
		DrawGlobalShieldIcon();
	}
}
