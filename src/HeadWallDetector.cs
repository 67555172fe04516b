/*
 * While any collider stays in the trigger, resets the root Car's wall countdown to 0.2 seconds.
 */
using UnityEngine;

public class HeadWallDetector : MonoBehaviour {
	Car carScript;
	
	void Start()
	{
		carScript = transform.root.GetComponent<Car>();
	}
	
	
	void OnTriggerStay(Collider other)
	{
		carScript.stopBangingWallCountdown = 2/10f;
	}

}
