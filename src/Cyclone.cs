/*
 * Moves a cyclone around a looping list of points and pulls cars into it. Offline or on the master
 * client, Update steps it toward endPos and re-snaps it to the ground by raycast. On passing
 * endPos, Update picks the next leg with a random sideways offset. A captured car is parented to
 * the tankHolder slot indexed by its ownerSide. FixedUpdate pulls the car to that holder, turns it
 * and widens and raises the holder's orbit. When the orbit radius reaches detachDistance, the car
 * is released with a push along its last movement.
 */
using UnityEngine;
using System.Collections;

public class Cyclone : MonoBehaviour {
	private Transform myTransform;
	
	// Public calss variables
	public Transform shadowTranform;
	public Transform modelTransform;
	/// <summary>
	/// One holder per car slot, indexed by ownerSide; Start touches indices up to
	/// NumberOfCarPerMatch - 1, so the array needs at least that many entries.
	/// </summary>
	public Transform[] tankHolder;
	
	// Private calss variables
	private bool[] isTankHolderActivated;
	/// <summary>
	/// False until the captured car has been pulled within 1 unit of its holder.
	/// </summary>
	private bool[] isTankInRightPos;
	private Car[] victimTank;
	private float[] currentTankHolderAngle;
	/// <summary>
	/// Per-second increase of the orbit's radius growth speed.
	/// </summary>
	private float scaleAcceleration = 1.1f;
	/// <summary>
	/// Horizontal orbit radius at which a captured car is let go.
	/// </summary>
	private float detachDistance = 10f;
	private float[] currentScaleSpeed;
	/// <summary>
	/// The holder's local displacement in the latest physics step, used as the release push
	/// direction.
	/// </summary>
	private Vector3[] lastTankMovement;
	/// <summary>
	/// Camera distance saved when the local player's car is captured and restored on release;
	/// desiredCameraDistance is twice this.
	/// </summary>
	private float cameraDistance;
	private float desiredCameraDistance;
	private float[] timeSinceLastRotate;
	private float randomRotateInterval = 0.5f;
	private Vector3[] randomTankLook;
	
	// Cyclone Path Related Properties
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3[] path;
	private int pathIndex;
	private Vector3 moveDirection;
	private float speed = 10f;
	private float timeSinceLastLongUpdate;
	/// <summary>
	/// DetectRoadPoint lowers this to 0.01 on slopes over 5 degrees and raises it back to 0.1 on
	/// flatter ground.
	/// </summary>
	private float longUpdateInterval = 0.1f;
	
	void Start()
	{
		myTransform = transform;
		modelTransform.animation["rotate"].speed = 2;
		
		// Properties for Suck
		isTankHolderActivated = new bool[GameManager.NumberOfCarPerMatch];
		isTankInRightPos = new bool[GameManager.NumberOfCarPerMatch];
		victimTank = new Car[GameManager.NumberOfCarPerMatch];
		currentTankHolderAngle = new float[GameManager.NumberOfCarPerMatch];
		currentScaleSpeed = new float[GameManager.NumberOfCarPerMatch];
		for(int i = 0;i < GameManager.NumberOfCarPerMatch;i++)
		{
			currentScaleSpeed[i] = 0f;	
		}
		lastTankMovement = new Vector3[GameManager.NumberOfCarPerMatch];
		
		// Rotating Tanks Related Properties
		timeSinceLastRotate = new float[GameManager.NumberOfCarPerMatch];
		for(int i = 0;i < GameManager.NumberOfCarPerMatch;i++)
		{
			timeSinceLastRotate[i] = 0f;
		}
		randomTankLook = new Vector3[GameManager.NumberOfCarPerMatch];
		for(int i = 0;i < GameManager.NumberOfCarPerMatch;i++)
		{
			ResetTankHolder(i);
		}		
	}
	
	/// <summary>
	/// Needs at least two points; places the cyclone on the first and heads toward the second on
	/// the horizontal plane.
	/// </summary>
	public void SetCyclonePath(Vector3[] _path, float _speed)
	{
		Debug.Log("SetCyclonePath");
		path = _path;
		speed = _speed;
		
		startPos = path[0];
		myTransform.position = startPos;
		endPos = path[1];
		pathIndex = 0;
		
		moveDirection = (endPos - startPos).normalized;
		moveDirection.y = 0f;
	}
	
	void Update()
	{
		if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		{
			// Processing movemet
			myTransform.position = myTransform.position + moveDirection*speed*Time.deltaTime;		
			// Ground snapping runs at longUpdateInterval rather than every frame; subtracting
			// keeps leftover time.
			timeSinceLastLongUpdate += Time.deltaTime;
			if(timeSinceLastLongUpdate >= longUpdateInterval)
			{
				timeSinceLastLongUpdate -= longUpdateInterval;
				LongUpdate();	
			}
			
			// Handling when reached target
			Vector3 nextDestPos = myTransform.position + moveDirection*speed*Time.deltaTime;
			nextDestPos.y = 0;
			// Compares horizontal squared distance to endPos now and after one more step; if the
			// next step would move away, the target counts as passed.
			float oldSqrMag = (myTransform.position - myTransform.position.y*Vector3.up - endPos).sqrMagnitude;
			float newSqrMag = (nextDestPos - endPos).sqrMagnitude;
			if(newSqrMag > oldSqrMag)
			{
				// Reached target
				pathIndex++;
				// Wraps so the path loops back to its first point.
				if(pathIndex == path.Length)
				{
					pathIndex = 0;	
				}
				OnReachedTarget();
			}
		}
	}
	
	void FixedUpdate()
	{
		for(int i = 0;i < GameManager.NumberOfCarPerMatch;i++)
		{
			int tankOwner = i;
			if(isTankHolderActivated[tankOwner])
			{
				// Handling tanks sucking
				float dt = Time.fixedDeltaTime;
				if(!isTankInRightPos[tankOwner])
				{
					MoveTankToRightPosition(tankOwner);		
				}
				RotatingTank(tankOwner);
				TankHolderMoving(tankOwner, dt);
				
				// Random rotate
				timeSinceLastRotate[tankOwner] += dt;
				// Picks a new look target every half second while a car is held.
				if(victimTank[tankOwner] != null && timeSinceLastRotate[tankOwner] > randomRotateInterval)
				{
					timeSinceLastRotate[tankOwner] = 0;
					AddRandomRotate(tankOwner);
				}
				
				// Pulls the local player's camera back by 1 unit per second of physics time until
				// it reaches double its saved distance.
				if(victimTank[tankOwner] != null && victimTank[tankOwner].IsMine() && CameraControl.SmoothFollowScript.distance < desiredCameraDistance)
				{
					CameraControl.SmoothFollowScript.distance += dt;
				}
				
			}
		}
	}
	
	#region Cyclone Path

	void OnReachedTarget()
	{
		// Set up new path
		startPos = path[pathIndex];
		// The leg from the last point returns to the first.
		if(pathIndex + 1 == path.Length)
		{
			endPos = path[0];
		}else
		{
			endPos = path[pathIndex + 1];
		}
		moveDirection = endPos - startPos;
		moveDirection.y = 0f;
		moveDirection = moveDirection.normalized;
		
		// Randomize destination
		int moveSign = (int)((Random.Range(0,2) - 0.5f)*2);
		// moveSign is Random.Range(0,2), 0 or 1, mapped to -1 or +1. (z, 0, -x) is the direction
		// turned 90 degrees on the ground plane, so the target is shifted 5 units to a random
		// side.
		Vector3 perpendicularDir = new Vector3(moveSign*moveDirection.z, 0, -moveSign*moveDirection.x);
		endPos = endPos + perpendicularDir*5f;
		moveDirection = endPos - startPos;
		moveDirection.y = 0f;
		moveDirection = moveDirection.normalized;
				
		// Processing rotation
		sTween.rotateTo(gameObject, 0.5f, 0f, Quaternion.LookRotation(moveDirection).eulerAngles);
	}
	
	void LongUpdate()
	{
		myTransform.position = DetectRoadPoint();		
	}
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.tag == "Car")
		{
			Car carScript = other.transform.GetComponent<Car>();
			if(carScript != null)
			{
				// Offline, every car is handled here; online, only cars for which IsMyNetwork is
				// true.
				if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && carScript.IsMyNetwork()))
				{
					int owner = carScript.ownerSide;
					// A slot holds one car at a time, so a second car with the same ownerSide is
					// ignored while the slot is busy.
					if(victimTank[owner] == null)
					{
						// Captures when the car is within about 7.07 units of the player's car
						// (squared 50) or is in LivingNetworkCars; otherwise it is captured only
						// if one of its renderers is visible.
						if(GameModel.PlayerCar != null && (carScript.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 50 || GameModel.LivingNetworkCars.Contains(carScript))
						{
							SucksTank(carScript);
						}else
						{
							foreach(Renderer rendererScr in carScript.carRenderers)
							{
								if(rendererScr.isVisible)
								{
									SucksTank(carScript);
									break;
								}
							}
						}	
					}
				}	
			}			
		}
		
		// Touching a layer 12 object re-snaps the cyclone to the ground at once.
		if(other.gameObject.layer == 12)
		{
			myTransform.position = DetectRoadPoint();	
		}
	}
	
	Vector3 DetectRoadPoint()
	{
		// Only layers 12 and 17 count as ground.
		int layerMask = 1 << 12 | 1 << 17;
		RaycastHit hit;
		
		// The ray starts 20 units above and is 40 long, so it finds ground up to 20 units below
		// the current position.
		if(Physics.Raycast(myTransform.position + Vector3.up*20f, -Vector3.up, out hit, 40f, layerMask))
		{
			if(Vector3.Angle(hit.normal, Vector3.up) > 5f)
			{
				longUpdateInterval = 0.01f;
			}else
			{
				longUpdateInterval = 0.1f;
			}
			return hit.point;
		}
		// With no hit, the position stays as it is.
		return myTransform.position;
	}
	#endregion
	
	#region Tank Sucking And Spinning
	void ResetTankHolder(int carOwner)
	{
		tankHolder[carOwner].transform.localScale = Vector3.one;
		// Each holder starts 2 units out and 3 up, so the orbit begins at radius 2.
		tankHolder[carOwner].transform.localPosition = new Vector3(2f, 3f, 0f);
		currentScaleSpeed[carOwner] = 0f;
	}
	
	void SucksTank(Car tankScript)
	{
		int owner = tankScript.ownerSide;
		isTankHolderActivated[owner] = true;
		isTankInRightPos[owner] = false;
		victimTank[owner] = tankScript;
		// Parenting makes the car follow the holder's orbit; UnsuckTank clears the parent.
		tankScript.carTransform.parent = tankHolder[owner];
		currentScaleSpeed[owner] = 0f;
		
		Ailment dartAilment = new Ailment((int)AilmentLibrary.AilmentNumber.DART);
		dartAilment.EffectDuration = 5.0f;
		victimTank[owner].AddAilment(dartAilment);
		
		tankScript.TurnOffCollision();
		tankScript.NeedDirectAmmoCalculate = true;
		// Setting the timer to the interval makes the first random look happen on the next physics
		// step.
		timeSinceLastRotate[owner] = randomRotateInterval;
		
		// Setting up camera
		if(tankScript.IsMine())
		{
			// Camera changes here are undone one for one in UnsuckTank.
			CameraControl.SmoothFollowScript.heightDamping /= 2;
			CameraControl.SmoothFollowScript.rotationTime /= 2;
			cameraDistance = CameraControl.SmoothFollowScript.distance;
			desiredCameraDistance = cameraDistance*2f;
			CameraControl.SmoothFollowScript.height *= 2;
		}
	}
	
	void UnsuckTank(int carOwner)
	{
		if(victimTank[carOwner].IsMine())
		{
			CameraControl.SmoothFollowScript.heightDamping *= 2;
			CameraControl.SmoothFollowScript.rotationTime *= 2;
			CameraControl.SmoothFollowScript.height /= 2;
			CameraControl.SmoothFollowScript.distance = cameraDistance;
		}
			
		victimTank[carOwner].carTransform.parent = null;
		isTankHolderActivated[carOwner] = false;
		victimTank[carOwner].TurnOnCollision();
		victimTank[carOwner].NeedDirectAmmoCalculate = false;
		
		ResetTankHolder(carOwner);
		// The rigidbody is passed directly because victimTank for this slot is cleared right
		// after.
		StartCoroutine(AddReleaseForce(carOwner, victimTank[carOwner].carRigidbody));
		
		victimTank[carOwner] = null;
	}
	
	IEnumerator AddReleaseForce(int carOwner, Rigidbody _victimTankBody)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// The push is skipped only when this client is in a room without being master.
		if(!PhotonNetwork.isNonMasterClientInRoom)
		{
			// Force is the last per-step displacement times mass times 2000.
			_victimTankBody.AddForce(lastTankMovement[carOwner]*_victimTankBody.mass*2000f);
		}
		while(victimTank[carOwner] != null && victimTank[carOwner].IsMine() && CameraControl.SmoothFollowScript.distance > cameraDistance)
		{
			CameraControl.SmoothFollowScript.distance -= Time.deltaTime;
			yield return new WaitForEndOfFrame();	
		}	
	}
	
	void MoveTankToRightPosition(int carOwner)
	{
		float moveSpeed = 10f;
		Vector3 direction = tankHolder[carOwner].position - victimTank[carOwner].carTransform.position;
		// Within 1 unit counts as arrived; otherwise the car moves 10 units per second toward the
		// holder, which keeps moving meanwhile.
		if(direction.magnitude < 1f)
		{
			isTankInRightPos[carOwner] = true;	
		}else
		{
			direction = direction.normalized*moveSpeed;
			victimTank[carOwner].carTransform.position = victimTank[carOwner].carTransform.position + direction*Time.fixedDeltaTime;
		}
			
	}

	void TankHolderMoving(int carOwner, float _deltaTime)
	{
		float radiusIncreaseSpeed = 0.5f;
		Vector3 localRadius = tankHolder[carOwner].localPosition;
		localRadius.y = 0f;
		// Radius is measured on the horizontal plane only; height is handled separately.
		float currentRadius = localRadius.magnitude;
		
		// check if need to detach
		if(currentRadius >= detachDistance)
		{
			UnsuckTank(carOwner);
			return;
		}
			
		// Processing holder moving movement
		float y = tankHolder[carOwner].localPosition.y;
		// Advances 180 degrees per second, half a turn.
		currentTankHolderAngle[carOwner] = currentTankHolderAngle[carOwner] + radiusIncreaseSpeed*360*_deltaTime;
		// Growth speed is 1.1t after t seconds, so radius is about 2 + 0.55t²; it reaches 10 after
		// about 3.8 s.
		currentScaleSpeed[carOwner] = currentScaleSpeed[carOwner] + scaleAcceleration*_deltaTime;
		currentRadius = currentRadius + currentScaleSpeed[carOwner]*_deltaTime;
		
		float climbSpeed = 2f;
		// Climbs 2 units per second, so by release near 3.8 s the holder is about 10.6 units up.
		y = y + climbSpeed*_deltaTime;
		
		Vector3 newLocalPos = Quaternion.AngleAxis(currentTankHolderAngle[carOwner], Vector3.up)*Vector3.forward*currentRadius;
		newLocalPos.y = y;
		lastTankMovement[carOwner] = newLocalPos - tankHolder[carOwner].localPosition;
		tankHolder[carOwner].localPosition = newLocalPos;
	}
	
	void AddRandomRotate(int carOwner)
	{
		// The look target is the car's position plus a random offset of up to 360 units on each
		// axis.
		randomTankLook[carOwner] = victimTank[carOwner].carTransform.position + new Vector3(Random.Range(-360,360), Random.Range(-360,360), Random.Range(-360,360));	
	}
	
	void RotatingTank(int carOwner)
	{
		// look at
		Utility.SmoothLookAt(1f, randomTankLook[carOwner], victimTank[carOwner].carTransform);
	}
	#endregion
}
