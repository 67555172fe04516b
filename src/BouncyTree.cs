/*
 * Tips an object away from a car that hits it and then lets it swing back. A hit sets a horizontal
 * rotation axis from the contact normal and a start speed taken from the car's speed. Update
 * rotates while that speed decays, then rotates back with growing speed until bouncedPercent
 * reaches zero. At that point the stored start rotation is restored, and hits are ignored until
 * then.
 */
using UnityEngine;

public class BouncyTree : MonoBehaviour {
	private Transform myTransform;
	
	private Vector3 initialRot;
	private Vector3 bouncedRot;
	private float firstBounceSpeed = 30f;
	private float bounceAccel = 20f;
	private Vector3 rotateAxis;
	private float bouncedPercent = 0f;
	private bool isBouncingUp = false;
	private bool isBouncingBack = false;
	private float bounceSpeed;
	private float timeSinceStartBouncing;
	private float carSpeed;
	
	void Start ()
	{
		myTransform = transform;
		initialRot = transform.rotation.eulerAngles;
	}
	
	
	void Update ()
	{	
		float deltaTime = Time.deltaTime;	
		
			if(isBouncingUp)
			{
				timeSinceStartBouncing += deltaTime;
				// Since firstBounceSpeed is 30, the start speed equals carSpeed and falls by 20
				// per second; a car at 30 gives 30, which reaches zero after 1.5 s.
				bounceSpeed = carSpeed/30f*firstBounceSpeed - bounceAccel*timeSinceStartBouncing;
				bouncedPercent += bounceSpeed*deltaTime;
				myTransform.RotateAround(rotateAxis, 5f*bounceSpeed*deltaTime/180f);
				if(bounceSpeed <= 0)
				{
					this.isBouncingUp = false;
					this.isBouncingBack = true;
					this.timeSinceStartBouncing = 0f;
				}
			}
			else if(isBouncingBack)
			{
				timeSinceStartBouncing += deltaTime;
				bounceSpeed = bounceAccel*timeSinceStartBouncing;
				bouncedPercent -= bounceSpeed*deltaTime;
				if(bouncedPercent > 0)
					myTransform.RotateAround(-rotateAxis, 5f*bounceSpeed*deltaTime/180f);
				else
				{
					// Snaps to the exact start rotation, so leftover error from the stepwise
					// rotations does not build up across bounces.
					myTransform.rotation = Quaternion.Euler(initialRot);
					this.isBouncingBack = false;
				}
			}
					
	}
	
	void OnCollisionEnter(Collision collisionDetail)
	{
		if(!isBouncingUp && !isBouncingBack && collisionDetail.transform.gameObject.tag == "Car")
		{
			carSpeed = collisionDetail.transform.root.GetComponentInChildren<Car>().CurrentSpeed;
			
			print("carSpeed: " + carSpeed);
			
			Vector3 contactNormal = collisionDetail.contacts[0].normal;
			
			// The cross product with up gives a horizontal axis perpendicular to the hit
			// direction, so the object tips away from the car.
			rotateAxis = -Vector3.Cross(contactNormal,Vector3.up);
			bouncedRot = Quaternion.AngleAxis(30f, rotateAxis)*initialRot;
			
			this.isBouncingUp = true;
			this.timeSinceStartBouncing = 0;
		}
	}
}
