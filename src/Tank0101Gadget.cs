/*
 * Shows two nitro flame children for two seconds per nitro activation. It also shows a shield when
 * reflectable ammunition approaches and hides it 0.5 seconds after the Reflect gadget fires.
 * hasEnabled limits the shield to one showing until Reflect resets it.
 */
using UnityEngine;
using System.Collections;

public class Tank0101Gadget : TankGadgetBase 
{	
	public Transform shieldTransform;
	public Transform[] nitroTransforms;
	private Transform[] nitroChildTransforms = new Transform[2];

	private bool hasEnabled;
	
	void Start()
	{
		// The nitro meshes take the car's first material, and child 0 of each is the flame, hidden
		// until nitro.
		nitroTransforms[0].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[0] = nitroTransforms[0].GetChild(0);
		nitroChildTransforms[0].gameObject.SetActive(false);
		nitroTransforms[1].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[1] = nitroTransforms[1].GetChild(0);
		nitroChildTransforms[1].gameObject.SetActive(false);
		shieldTransform.renderer.enabled = false;
	}
	
	void Update()
	{
	
	}

	public override void OnIncomingAmmunition (float comingCountdown)
	{
		
		if(parent.CanReflectAll && !hasEnabled)
		{
			Debug.Log("parent.HasReflectAbility && !hasEnabled");
			hasEnabled = true;
			
			// A hit due within 0.1 seconds shows the shield at once. Otherwise it starts at 0.1
			// scale and ResizeOvertime gets 0.25 to 2.54 over 0.5.
			if(comingCountdown < 0.1f)
				shieldTransform.renderer.enabled = true;
			else
			{
				shieldTransform.renderer.enabled = true;
				shieldTransform.transform.localScale = 0.1f * Vector3.one;
				ResizeOvertime(0.25f * Vector3.one, 2.54f * Vector3.one, 0.5f, shieldTransform);
			}
		}
	}

	public override void OnNitroActivation(out bool shouldOverrideNitroEffect)
	{
		base.OnNitroActivation(out shouldOverrideNitroEffect);
		nitroChildTransforms[0].gameObject.SetActive(true);
		nitroChildTransforms[1].gameObject.SetActive(true);
		// Each activation starts its own timer, so overlapping activations are hidden by the
		// earliest one.
		StartCoroutine(IEDisableNitroEffect());
	}

	private IEnumerator IEDisableNitroEffect()
	{
		yield return new WaitForSeconds(2f);
		nitroChildTransforms[0].gameObject.SetActive(false);
		nitroChildTransforms[1].gameObject.SetActive(false);
	}

	public override void OnActivated(GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		if (gadgetNumber == GadgetType.Reflect)
		{
			// Clearing hasEnabled lets the next incoming ammunition show the shield again.
			hasEnabled = false;
			StartCoroutine(IEDisableRenderer(0.5f));
		}
	}

	private IEnumerator IEDisableRenderer(float delay)
	{
		yield return new WaitForSeconds(delay);
		shieldTransform.renderer.enabled = false;
	}
}
