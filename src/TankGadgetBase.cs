/*
 * Base class for per-car gadgets. Unity's Start, OnTriggerEnter, OnTriggerExit and OnGUI messages
 * are forwarded to protected virtual hooks, and the GUI hook runs only for the local player's car.
 * The remaining virtual methods are event handlers that do nothing by default and report nothing
 * blocked. OnSetGadget must set the owning Car before Start or OnGUI run, because both read
 * parent.
 */
using UnityEngine;
using System.Collections;

public class TankGadgetBase : MonoBehaviour {

	public enum GadgetType {
		Reflect = 1,
		BlockDrop,
		UpgradeGun
	}

	protected Car parent;
	/// <summary>
	/// Counted down by the base OnUpdate, so it stops changing in overrides that do not call
	/// base.OnUpdate.
	/// </summary>
	protected float coundownAffect;

	void Start () {
		// Gadget renderers with no texture borrow the texture of the car's first renderer. This
		// runs before _Start.
		Renderer[] skinRenderer = GetComponentsInChildren<Renderer>();
		for (int i=0; i<skinRenderer.Length; i++) {
			if (skinRenderer[i].material.mainTexture == null) {
				skinRenderer[i].material.mainTexture = parent.carRenderers[0].material.mainTexture;
			}
		}

		_Start ();
	}

	protected virtual void _Start () {}

	void OnTriggerEnter (Collider other) {
		_OnTriggerEnter(other);
	}

	protected virtual void _OnTriggerEnter (Collider other) {}

	void OnTriggerExit (Collider other) {
		_OnTriggerExit(other);
	}

	protected virtual void _OnTriggerExit (Collider other) {}

	void OnGUI() {
		
		if (parent.IsMine()) {
			_OnGUI();
		}
	}

	protected virtual void _OnGUI () {}
	
	public void OnSetGadget (Car parentCar) {
		parent = parentCar;
	}

	public virtual void OnUpdate (float deltaTime) {
		if (coundownAffect > 0) {
			coundownAffect -= deltaTime;
		}
	}

	public virtual void OnIncomingAmmunition (float comingCountdown) {}

	public virtual void OnGlobalHit (out bool isBlocked) {
		isBlocked = false;
	}

	public virtual void OnGlobalHitMultiplay () {}

	public virtual void OnAnythingHit (out bool isBlocked) {
		isBlocked = false;
	}

	public virtual void OnAnythingHitMultiplay () {}

	public virtual void OnNitroActivation (out bool shouldOverrideNitroEffect) {
		shouldOverrideNitroEffect = false;
	}

	protected void ResizeOvertime (Vector3 startSize, Vector3 newSize, float duration, Transform transformToResize) {
		StartCoroutine(IEResizeOvertime(startSize, newSize, duration, transformToResize));
	}

	/// <summary>
	/// Makes about duration/0.05 steps, truncated, one every 0.05 s. The lerp factor
	/// (i+1)/numberOfPhase lands exactly on newSize at the last step. A duration under 0.05 gives
	/// zero steps, and the scale is left unchanged.
	/// </summary>
	IEnumerator IEResizeOvertime (Vector3 startSize, Vector3 newSize, float duration, Transform transformToResize) {
		int numberOfPhase = (int)(duration/0.05f);
		
		for (int i=0; i < numberOfPhase; i++) {
			transformToResize.localScale = Vector3.Lerp(startSize, newSize, (i+1f)/numberOfPhase);
			yield return new WaitForSeconds(0.05f);
		}
	}

	public virtual void OnActivated (GadgetType gadgetNumber, BaseAmmunition ammunition) {}

	public virtual bool HaveBlockDropAmmo () {
		return false;
	}

	public virtual void ResetCountdownAffectGadget () {
		coundownAffect = 0;
	}

	public virtual bool HaveUpgradeGun () {
		return false;
	}

	public virtual void OnLaunchGun () {}

	public virtual void OnSnowBallHit () {}

	public virtual void OnSnowBallHitMultiplay (bool haveBlock) {}

	public virtual void OnAssBackHit () {}

	public virtual void OnAssBackHitMultiplay () {}

	public virtual void OnSnowGlobalHit () {}

	public virtual void OnSnowGlobalHitMultiplay (bool haveBlock) {}

	public virtual void OnRocketsHit () {}

	public virtual void OnRocketsHitMultiplay () {}

}
