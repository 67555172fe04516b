/*
 * Keeps a static reference to the last instance that ran Awake; its Start and FixedUpdate are
 * empty.
 */
using UnityEngine;

public class SmoothFollowRoration : MonoBehaviour {
	private static SmoothFollowRoration staticScript;
	
	private float xAccelerated;
	
	private float debtedX;
	
	public static SmoothFollowRoration StaticSript{
		get{return staticScript;}
		set{staticScript = value;}
	}
	
	void Awake () {
		staticScript = this;
	}
	
	void Start () {
	}
	
	void FixedUpdate () {
	}
}
