/*
 * Forwards collisions on this child collider to the Car component on its root object.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour {
	public Car parent;
	
	void Start(){
		parent = transform.root.GetComponent<Car>();
	}
	
	void OnCollisionEnter(Collision hit) {
		parent.OnCollisionEnter(hit);
	}
}
