/*
 * Tracks how far the club tip moved on the ground plane since the previous frame, exposed through
 * LastMovement; y is zeroed after each step.
 */
using UnityEngine;

public class Club : MonoBehaviour {
	private Vector3 lastTipPosition;
	private Vector3 lastMovement = Vector3.zero;
	public Transform clubTipTransform;
	
	public Vector3 LastMovement
	{
		get
		{
			return lastMovement;
		}
	}
	
	void Start () 
	{
		lastTipPosition = clubTipTransform.position;
	}
	
	void Update () 
	{
		GetLastMovement();
	}
	
	void GetLastMovement()
	{
		lastMovement = clubTipTransform.position - lastTipPosition;
		lastTipPosition = clubTipTransform.position;
		lastMovement.y = 0f;		
	}
}
