/*
 * Keeps a 40 second countdown value that gates block-drop ammo and plays a gun launch sequence.
 * HaveBlockDropAmmo returns true only once coundownAffect is zero or below. This class only ever
 * sets it back to 40, in Start, on BlockDrop activation and through ResetCountdownAffectGadget.
 * OnLaunchGun shows the gun mesh, punches its scale for two seconds and then spawns two
 * fire-breath effects parented to the car. It hands the parent to the FireBreath script.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Tank0401Gadget : TankGadgetBase {
	public Transform		shieldTransform;
	public Transform		gunTransform;
	private float			_coundownAffect			= 40f;
	
	// Use this for initialization
	private void Start () {
		coundownAffect				= _coundownAffect;
		// The gun stays hidden until OnLaunchGun shows it, and it is hidden again when an
		// UpgradeGun activation arrives.
		gunTransform.gameObject.SetActive(false);
	}

	public override void OnActivated (GadgetType gadgetNumber, BaseAmmunition ammunition) {
		if (gadgetNumber == GadgetType.BlockDrop)	ResetCountdownAffectGadget();
		if (gadgetNumber == GadgetType.UpgradeGun)	gunTransform.gameObject.SetActive(false);
	}

	public override bool HaveBlockDropAmmo () {
		if (coundownAffect <= 0f) {
			return true;
		}
		return false;
	}

	public override void ResetCountdownAffectGadget () {
		coundownAffect				= _coundownAffect;
	}

	public override void OnLaunchGun () {
		gunTransform.gameObject.SetActive(true);
		StartCoroutine(IEOnLaunchGun());
	}

	private IEnumerator IEOnLaunchGun () {
		Hashtable hash = new Hashtable();
		// The scale punches by 5 on x and y only, over 2 seconds. The wait below matches that
		// time, so fire starts when the punch ends.
		hash.Add("x", 5f);
		hash.Add("y", 5f);
		hash.Add("z", 0f);
		hash.Add("time", 2f);
		iTween.PunchScale(gunTransform.gameObject, hash);
		
		yield return new WaitForSeconds(2f);
			GameObject fireBreathrObj	= EffectManager.ShowEffect(GraphicalEffect.FireBreath, parent.carTransform.position + parent.carTransform.forward * 0.7f + parent.carTransform.up * 0.4f, 15f);
			GameObject fireBreathFxObj	= EffectManager.ShowEffect(GraphicalEffect.FireBreathFX, gunTransform.position + gunTransform.up * 1.5f, 15f);
			fireBreathFxObj.transform.parent	= parent.carTransform;
			fireBreathFxObj.transform.forward	= parent.carTransform.forward;
			// Setting the local position after parenting replaces the world spawn position passed
			// above.
			fireBreathFxObj.transform.localPosition	= new Vector3(0.5f, 0.77f, -0.045f);
			
			fireBreathrObj.transform.parent			= parent.carTransform;
			// The flame object is turned 270 degrees about the car's up axis after it is parented.
			fireBreathrObj.transform.localEulerAngles	= new Vector3(0f, 270f, 0f);
			FireBreath _fireBreathScript			= fireBreathrObj.GetComponent<FireBreath>();
			_fireBreathScript.Init(parent);
	}

	public override bool HaveUpgradeGun () {
		return true;
	}
}
