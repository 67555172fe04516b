/*
 * Pushes the owning car upward at this detector's position while any collider outside the car's
 * hierarchy overlaps the trigger. Once none does, it clears the car's isHeliFlyingUp flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyDetector:MonoBehaviour {
	public Car carScript;
	public float force;
	
	private HashSet<Collider> trackingColliders = new HashSet<Collider>();
	
	void Awake(){
		carScript = transform.root.GetComponentInChildren<Car>();
	}
	
	void FixedUpdate(){
		if(trackingColliders.Count > 0){
			carScript.carRigidbody.AddForceAtPosition(force * Vector3.up, transform.position);
		}
		else{
			carScript.isHeliFlyingUp = false;
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Skipping colliders under the car's own root keeps the car's parts from lifting it.
		if(other.transform.root != carScript.transform.root){
			trackingColliders.Add(other);
		}
	}
	
	void OnTriggerExit(Collider other){
		trackingColliders.Remove(other);
	}
}
