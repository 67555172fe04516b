/*
 * Loops a main-menu transform show: tank clip for 3 s, then idle robot for 18 s, then a return
 * robot playing transform_to_tank. The idle robot is hidden 0.5 s later and the cycle restarts 1.5
 * s after that, 23 s per cycle.
 */
using UnityEngine;
using System.Collections;

public class TransformMainmenuManager : MonoBehaviour
{
	public Transform robotStartTransform;
	public Transform tankTransform;
	public Transform robotReturnTransform;
	
	void Start ()
	{
		StartAnimation();
	}
	
	void Update () 
	{
	}

	void StartAnimation()
	{
		StartCoroutine (IEStartAnimation ());
	}
	
	IEnumerator IEStartAnimation()
	{
		tankTransform.gameObject.SetActive(true);
		robotStartTransform.gameObject.SetActive(false);
		robotReturnTransform.gameObject.SetActive(false);
		
		tankTransform.animation.Play("Robots _GB_Boss_1");
		yield return new WaitForSeconds(3);
		
		tankTransform.gameObject.SetActive(false);
		
		robotStartTransform.gameObject.SetActive(true);
		robotStartTransform.animation.Play("Robots _GB_Boss_1_Idle");
		yield return new WaitForSeconds(18);
		
		robotReturnTransform.gameObject.SetActive(true);
		robotReturnTransform.animation.Play("transform_to_tank");
		yield return new WaitForSeconds(0.5f);
		
		robotStartTransform.gameObject.SetActive(false);
		yield return new WaitForSeconds(1.5f);

		// Each cycle starts a fresh coroutine at the end of the last one, which then finishes.
		StartAnimation();
	}
}
