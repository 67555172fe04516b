/*
 * Each physics step, sets the car's isHeliFlyingDown flag while no collider outside the car's
 * hierarchy overlaps this trigger. It clears the flag while one does.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyDetectorChild:MonoBehaviour {
	public Car carScript;
	public float force;
	
	private HashSet<Collider> trackingColliders = new HashSet<Collider>();
	
	void Awake(){
		carScript = transform.root.GetComponentInChildren<Car>();
	}
	
	void FixedUpdate(){
		if(trackingColliders.Count == 0){
			carScript.isHeliFlyingDown = true;
		}
		else{
			carScript.isHeliFlyingDown = false;
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Colliders under the car's own root are left out, so they never keep the flag cleared.
		if(other.transform.root != carScript.transform.root){
			trackingColliders.Add(other);
		}
	}
	
	void OnTriggerExit(Collider other){
		trackingColliders.Remove(other);
	}
}
