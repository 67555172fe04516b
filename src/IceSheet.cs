/*
 * Lobs an ice projectile by physics and turns it into a sheet on the track. FireProjectile
 * computes a launch velocity from spawnTarget to desPost and the rigidbody carries it. On touching
 * layer 12 it is pinned to the surface below and swaps obEnableBefore for obEnableAfter. Cars that
 * hit it, other than the shooter while the sheet is still inside the shooter, are slowed and given
 * an ailment.
 */
using UnityEngine;

public class IceSheet : BaseAmmunition {

	private float timeSinceStartedFly;
	private Car tempShooter;
	public GameObject obEnableAfter;
	public GameObject obEnableBefore;
	private RaycastHit hitInfo;

	public Vector3 startingVelocity;
	public Vector3 desPost;
	public Rigidbody projectile;
	public Transform spawnTarget;
	public float lob = 0.8f;
	private Vector3 original;
	/// <summary>
	/// Bit mask for layer 12, the same layer the trigger test checks.
	/// </summary>
	int trackMask = 1 << 12;

	public override void Init ()
	{
		base.Init ();
		HasVerticalMovement = false;
		IsRequireTargetObject = false;
		// Base flight stays off; the rigidbody moves the sheet until it lands.
		delay = -1;
		StartedFlying = false;
		cantBeReflected = true;
		obEnableAfter.SetActive(false);
		obEnableBefore.SetActive(true);
		gameObject.rigidbody.isKinematic = false;
	}

	protected override void _OnTriggerExit (Collider other)
	{
		// Once the sheet leaves the shooter's collider, Shooter is cleared so that HitTarget's
		// check lets the shooter be hit too. tempShooter keeps it so it can be restored before the
		// hit is credited.
		if (Shooter != null && other.transform.root == Shooter.carTransform) {
			tempShooter = Shooter;
			Shooter = null;
		}
	}

	protected override void ReachTargetAnimate (Car hittedTarget)
	{
		GameObject smoke = EffectManager.ShowEffect (GraphicalEffect.SlowByIce, hittedTarget.carTransform.position - 0.4f * Vector3.up, 3);
		smoke.transform.parent = hittedTarget.carTransform;
		smoke.GetComponent <KeepParentUpVector>().carTransform = hittedTarget.carTransform;
	}

	protected override void HitTarget (Car hittedTarget)
	{
		if (hittedTarget != Shooter) {
			if (tempShooter) { Shooter = tempShooter; }
			base.HitTarget (hittedTarget);

			hittedTarget.ReduceSpeed (15f, 3);
			Ailment ailment = new Ailment (7);
			ailment.EffectDuration = 3f;
			ailment.PowerParameters.Add (8000f);
			hittedTarget.AddAilment (ailment);
			
		}
	}
	
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition,
	                                            float lob, Vector3 gravity)
	{
		
		float fixedDeltaTime = Time.fixedDeltaTime;
		Vector3 displacementXZ = targetPosition;
		Vector3 startPosition =  startingPosition;
		
		// The number of physics steps in one second, for example 50 at 0.02 s per step; lob times
		// that is the step count for the flight, 40 with lob 0.8.
		float updateCount = Mathf.Ceil (1 / fixedDeltaTime);
		
		float peakUpdates = lob * updateCount;
		Vector3 gravityPerPhysicsUpdate = fixedDeltaTime * fixedDeltaTime * gravity;
		
		
		// Solves start + n·v·dt + g·dt²·n(n+1)/2 = target for v, where the last term is gravity
		// summed step by step over n steps; n must be above zero.
		Vector3 velocity = ((startPosition + (peakUpdates * peakUpdates + peakUpdates) * gravityPerPhysicsUpdate / 2) - displacementXZ) * -1 / peakUpdates;
		velocity /= fixedDeltaTime;
		
		return velocity;
		
	}
	
	public void FireProjectile()
	{
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
		gameObject.transform.position = spawnTarget.position;
		myTransform.forward = startingVelocity;
		myTransform.rigidbody.AddForce(startingVelocity, ForceMode.Impulse);
		myTransform.rigidbody.AddTorque(myTransform.up * 20000);
	}

	protected override void _OnTriggerEnter (Collider other)
	{
		base._OnTriggerEnter (other);
		// Landing happens once: the sheet is kinematic afterwards, so later triggers skip this.
		if (!gameObject.rigidbody.isKinematic)
		{
			if ((other.gameObject.layer == 12) && 
			    Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10, trackMask))
			{
				gameObject.rigidbody.isKinematic = true;
				gameObject.transform.up = hitInfo.normal;
				gameObject.transform.position = hitInfo.point;
				obEnableAfter.SetActive(true);
				obEnableBefore.SetActive(false);
			}
		}
	}
}
