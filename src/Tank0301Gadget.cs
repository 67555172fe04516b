/*
 * Paints three nitro meshes with the parent car's first renderer material. Each time nitro
 * activates, their first child objects are shown for two seconds. Start needs three entries in
 * nitroTransforms, each with at least one child.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Tank0301Gadget : TankGadgetBase {
	public Transform[]		nitroTransforms;
	private Transform[]		nitroChildTransforms	= new Transform[3];
	
	// Use this for initialization
	private void Start () {
		nitroTransforms[0].renderer.material 	= parent.carRenderers[0].material;
		nitroChildTransforms[0]					= nitroTransforms[0].GetChild(0);
		nitroChildTransforms[0].gameObject.SetActive(false);
		
		nitroTransforms[1].renderer.material	= parent.carRenderers[0].material;
		nitroChildTransforms[1]					= nitroTransforms[1].GetChild(0);
		nitroChildTransforms[1].gameObject.SetActive(false);
		
		nitroTransforms[2].renderer.material 	= parent.carRenderers[0].material;
		nitroChildTransforms[2]					= nitroTransforms[2].GetChild(0);
		nitroChildTransforms[2].gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update () {
		
	}

	public override void OnNitroActivation (out bool shouldOverrideNitroEffect) {
		// The base call sets the out flag, and this class leaves it as it is.
		base.OnNitroActivation(out shouldOverrideNitroEffect);

		nitroChildTransforms[0].gameObject.SetActive(true);
		nitroChildTransforms[1].gameObject.SetActive(true);
		nitroChildTransforms[2].gameObject.SetActive(true);

		// Each activation starts its own coroutine, so an earlier one can hide the effects less
		// than two seconds after a later activation.
		StartCoroutine(IEDisableNitroEffect());
	}
	
	private IEnumerator IEDisableNitroEffect () {
		yield return new WaitForSeconds(2f);
			nitroChildTransforms[0].gameObject.SetActive(false);
			nitroChildTransforms[1].gameObject.SetActive(false);
			nitroChildTransforms[2].gameObject.SetActive(false);
	}
}
