/*
 * Lobbed mine that flies on a ballistic arc toward desPost and arms where it lands on the track.
 * FireProjectile gets a launch velocity from GetTrajectoryVelocity and applies it as an impulse to
 * the dynamic rigidbody; GetTrajectoryPoint evaluates the same per-frame formula to draw the
 * prediction line. On landing, _OnTriggerEnter freezes the mine and spawns a detector drop that
 * holds its transform and shooter. A car reaching it shows the explosion and hides both mine and
 * detector.
 */
using System;
using UnityEngine;

public class LandMine : BaseAmmunition {
	private bool flag = true;
	private float timeSinceStartedFly;
	public bool hadActived;
	
	public GameObject detectorDropObj;
	/// <summary>
	/// Layer mask for layer 12 only, the layer _OnTriggerEnter also tests on the collider, so the
	/// landing raycast sees only that surface.
	/// </summary>
	private int trackMask = 1 << 12;
	/// <summary>
	/// Shared raycast result, filled by the landing check and then read for the surface normal.
	/// </summary>
	private RaycastHit hitInfo;
	
	public float lob = 1.0f;// highness of arcing
	//start velocity of the project.
	public Vector3 startingVelocity;
	public Vector3 desPost;
	public LineRenderer predictionLine;
	public Rigidbody projectile;
	
	//the position the cannonball will be fired from
	public Transform spawnTarget;
	
	public LandMine otherLandMine;
	
	private Vector3 original;
	
	/// <summary>
	/// Starts the mine in flight: a dynamic rigidbody lets the impulse and gravity move it, and the
	/// 0.75 scale is divided back out on landing.
	/// </summary>
	public override void Init() {
		base.Init();
		hadActived = false;
		HasVerticalMovement = false;
		IsRequireTargetObject = false;
		delay = -1;
		StartedFlying = false;
		PunchObject(40f, 40f, 40f, 1);
		IsDropAmmo = true;
		cantBeReflected = true;
		predictionLine.SetWidth(0.2f, 0.2f);
		
		gameObject.rigidbody.isKinematic = false;
		gameObject.transform.localScale = gameObject.transform.localScale * 0.75f;
	}
	
	protected override void ReachTargetAnimate(Car hittedTarget) {
		hadActived = true;
		// Squared distance avoids a square root; 100 * 100 means the sound plays only within 100
		// units of the player car.
		if (GameModel.PlayerCar != null && (hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100) {
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}
		GameObject ob = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		ob.transform.parent = hittedTarget.carTransform;
		
		EffectManager.HideImmediately(gameObject);
		EffectManager.HideImmediately(detectorDropObj);
	}
	
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob,  Vector3 gravity)
	{
	    // time per physics frame in seconds
	    float timestep = Time.fixedDeltaTime;
	
	    // the number of physics frames to reach target with given lob
	    float framesToTarget = Mathf.Ceil(1/timestep) * lob;
	
	    // velocity = displacement change over time
	    Vector3 gDeltaVelocity = (timestep * timestep) * gravity; 
	    Vector3 dP = targetPosition;
	    Vector3 P0 = startingPosition; 
	    // Solves P0 + n*v + (n*n + n)/2 * g*dt*dt = target for the per-frame step v, the same sum
	    // GetTrajectoryPoint evaluates. With dt 0.02, lob 1, gravity (0,-9.81,0), start at the
	    // origin and target (10,0,0): n = 50, the gravity term is 1275 * -0.003924 = -5.003 in y,
	    // so v = (0.2, 0.10006, 0) per frame.
	    Vector3 v0 = ( P0 + (framesToTarget * framesToTarget + framesToTarget) * gDeltaVelocity / 2 - dP) * -1 / framesToTarget;
		
		// Turns the per-frame step into a per-second velocity: the example becomes (10, 5.003, 0).
		v0 /= timestep;
	    return v0;
	}
	
	public void FireProjectile() {
		shooterInvulCountdown = 5f;
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
		this.gameObject.transform.position = spawnTarget.position;
		// An impulse changes velocity by the vector divided by the rigidbody mass, so the arc ends
		// on desPost when that mass is 1; the position is moved first so the arc starts at the
		// spawn point.
		gameObject.rigidbody.AddForce(startingVelocity, ForceMode.Impulse);
	}

	
	private void UpdatePredictionLine() {
		predictionLine.SetVertexCount(180);
		Vector3 LastPos = spawnTarget.position;
		// Walks the arc one physics frame per vertex, raycasting each segment from the previous
		// point, and cuts the line at the first thing it hits.
		for(int i = 0; i < 180; i++) {
			
			Vector3 p = GetTrajectoryPoint(spawnTarget.position, startingVelocity, i, 1f, Physics.gravity);
			Vector3 direction = p - LastPos;
			direction.Normalize();
			float distance = Vector3.Distance(p, LastPos);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(LastPos, direction, out hit, distance)) {
				predictionLine.SetPosition(i, hit.point);
				predictionLine.SetVertexCount(i);
				return;
			}
			LastPos = p;
			predictionLine.SetPosition(i , p);
		}
		
	}
	/// <summary>
	/// timestep here counts physics frames, not seconds, and lob is not used; with the velocity
	/// from the example above, timestep 50 returns the target.
	/// </summary>
	private Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob,  Vector3 gravity) {
	    // time per physics frame in seconds
	    float physicsTimeDelta = Time.fixedDeltaTime;
	    
	    // velocity and gravity are given per second but we want time step values here
	    Vector3 velocityDelta = initialVelocity * physicsTimeDelta; // m/s
	    
	    // gravity is already time specific to the physics frame
	    Vector3 accelerationDelta = gravity * (physicsTimeDelta * physicsTimeDelta); // m/s/s
		
		Vector3 p = startingPosition + timestep * velocityDelta + (timestep*timestep + timestep) * accelerationDelta / 2f;
	    return p;
	}
	
	
	protected override void _OnTriggerEnter(Collider other){	
		base._OnTriggerEnter(other);
		// Lands only while still falling (non-kinematic) and touching a layer-12 collider, and
		// only if a downward ray from one unit above finds that layer within 10 units.
		if (!gameObject.rigidbody.isKinematic && other.gameObject.layer == 12 
			&& Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10f, trackMask)) {
			// Freezing the body also keeps later trigger entries from running this landing block
			// again.
			gameObject.rigidbody.isKinematic = true;
			gameObject.transform.forward = hitInfo.normal;
			// Dividing by 0.75 undoes the shrink applied in Init.
			gameObject.transform.localScale = gameObject.transform.localScale / 0.75f;
			detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999f);
			DetectorDropAmmo script = (DetectorDropAmmo)detectorDropObj.GetComponent<DetectorDropAmmo>();
			script.dropTransform = transform;
			if (Shooter != null) {
				script.shooterCar = Shooter;
			}
			// The callback fires only when the paired mine has already landed, so of two paired
			// mines only the later one to land raises it.
			if (OnHitRoadCallBack != null && otherLandMine.rigidbody.isKinematic) {
				OnHitRoadCallBack(this);
			}
		}
	}
	
	protected override void HitTarget (Car hittedTarget) {
		base.HitTarget(hittedTarget);
		
		if (hittedTarget != null) {
			SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID);
		}
	}
	
	public delegate void OnHitRoad(LandMine landmine);
	public OnHitRoad OnHitRoadCallBack;
}
