/*
 * Forwards trigger entries on this collider to the Tank0403Gadget on its parent object.
 */
using UnityEngine;

public class Tank0403GadgetShieldDetector : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		transform.parent.GetComponent<Tank0403Gadget>().DetectBackImpact(other);
	}

}
