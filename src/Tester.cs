/*
 * Moves the object one world unit forward on its first Update, logs the position, then moves it
 * one more unit.
 */
using UnityEngine;
using Tilemap;


public class Tester : MonoBehaviour {
	private bool moved = false;
	
	void Start () {
	
	}

	void Update () {
		if(!moved) {
			transform.position += Vector3.forward;
			Debug.Log(transform.position);
			transform.position += Vector3.forward;
			moved = true;
		}
	}
}
