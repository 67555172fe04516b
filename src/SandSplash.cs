/*
 * Each frame, places this object under the followed transform at a fixed height, facing its
 * heading.
 */
using UnityEngine;

public class SandSplash : MonoBehaviour {

	public Transform followTransform;
	public float height;
	
	Transform myTransform;
	
	void Start () {
		myTransform = transform;
	}
	
	void Update () {
		if (followTransform != null) {
			// Removing the vertical part of forward keeps the splash level.
			myTransform.forward = followTransform.forward - followTransform.forward.y * Vector3.up;
			myTransform.position = new Vector3(followTransform.position.x, height, followTransform.position.z);
		}
	}

}
