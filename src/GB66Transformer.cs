/*
 * Waits 4 seconds after TransformToTank, then plays the "transform" clip on the car's transformer
 * model and sets the car's countdown to its transformDuration. It hides that model once the clip
 * stops; TransformToRobot keeps the base behaviour.
 */
using UnityEngine;
using System.Collections;

public class GB66Transformer : BaseTransformer
{
	// Use this for initialization
	void Start () {
	}
	
	protected override void _Update(float deltaTime) 
	{
	}

	public override void TransformToTank()
	{
		StartCoroutine(IETransform());
	}
	
	IEnumerator IETransform()
	{
		yield return new WaitForSeconds(4);
		
		carScript.transformerTransform.animation.Play("transform");
		carScript.transformFinishCountdown = carScript.transformDuration;

		// Polls once per frame until the clip ends.
		while (carScript.transformerTransform.animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		carScript.transformerTransform.gameObject.SetActive(false);
	}
}
