/*
 * Lobbed laser trap launched on the same per-frame arc as LandMine. On landing on a layer-12
 * collider it snaps to the hit point, shows its right end, moves its left end 11 units out and
 * spawns a detector drop with a 0.2 radius. Every update shifts it sideways until both ends'
 * downward rays hit layer 12. The first car hit switches the laser on and starts a 30-second
 * countdown, after which the trap and detector are hidden; every hit burns the car and applies
 * drop damage.
 */
using UnityEngine;
public class Laser_Drop : BaseAmmunition {
	public Transform laserDrop;
	
	public GameObject right;
	public GameObject left;
	
	public Transform laser;
	
	public GameObject detectorDropObj;
	bool isStarting = false;
	float TIMEDESTROY=0;
	private int trackMask = 1 << 12;
	private RaycastHit hitInfo;
	
	private float lob = 1.0f;// highness of arcing
	//start velocity of the project.
	public Vector3 startingVelocity;
	public Vector3 desPost;
	public Rigidbody projectile;
	
	//the position the cannonball will be fired from
	public Transform spawnTarget;
	
	private Vector3 original;
	
	public override void Init () {
		IsDropAmmo = true;
		laserDrop = transform;
		right.SetActive(false);
		left.transform.localPosition = new Vector3(0,0,0);
		gameObject.rigidbody.isKinematic = false;
		isStarting = false;
		TIMEDESTROY = 0;
		hittedCharacters.Clear();
		cantBeReflected = true;
	}
	protected override void _Update (float _deltaTime)
	{
		UpdatePos();
		// The countdown runs only after the first hit, while the sideways repositioning above runs
		// even before that.
		if(!isStarting) return;
		TIMEDESTROY+=_deltaTime;
		if(TIMEDESTROY>30){
			EffectManager.Hide(gameObject, 0);
			EffectManager.Hide(detectorDropObj, 0);
		}
	}
	protected override void ReachTargetAnimate(Car hittedTarget){
		// Moves the trap back one unit along its forward axis and up 0.1.
		transform.position -= transform.forward - Vector3.up * 0.1f;
		GameObject tempObj = EffectManager.ShowEffect(GraphicalEffect.LazeBurn, hittedTarget.carTransform.position + 0.5f * Vector3.up, 10f);
		tempObj.transform.parent = hittedTarget.carTransform;
		
		Ailment ailment = new Ailment(23);
		ailment.EffectDuration = 3.5f;
		hittedTarget.AddAilment(ailment);
	}
	
	protected override void HitTarget(Car hittedTarget) {
		if (!isStarting) {
			laser.gameObject.SetActive(true);
			isStarting = true;
			// Distance is measured from the trap itself, with a 40-unit range.
			if (GameModel.PlayerCar != null && (myTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 40 * 40) {
				SoundManager.PlayClipEnum(SoundClipEnum.laser_bomb_activated, 0, myTransform);
			}
		}
		
		SourceSkill.OnHitEffect(hittedTarget, NetworkUniqueID, TypeAmmo.Drop);
	}
	
	private void UpdatePos(){
		// A true bound check means that end's ray missed layer 12, so the trap steps one unit the
		// other way; if both ends miss, the two steps cancel.
		if(CheckBoundR()) laserDrop.position +=  (laserDrop.right*(-1));
		if(CheckBoundL()) laserDrop.position +=  (laserDrop.right*(1));
	}
	/// <summary>
	/// Returns false only when a straight-down ray from the right end hits a layer-12 object; no
	/// hit at all counts as out of bounds.
	/// </summary>
	private bool CheckBoundR(){
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(right.transform.position,right.transform.up*(-1),out hit)){
			if(hit.transform.gameObject.layer==12){
				return false;
			}
		}
		return true;
	}
	private bool CheckBoundL(){
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(left.transform.position,left.transform.up*(-1),out hit)){
			if(hit.transform.gameObject.layer==12){
				return false;
			}
		}
		return true;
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
	    // Same solution as in LandMine; lob stays 1 here, so the flight lasts ceil(1/dt) physics
	    // frames, about one second.
	    Vector3 v0 = ( P0 + (framesToTarget * framesToTarget + framesToTarget) * gDeltaVelocity / 2 - dP) * -1 / framesToTarget;
		
		v0 /= timestep;
	    return v0;
	}
	
	public void FireProjectile() {
		shooterInvulCountdown = 5f;
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
		this.gameObject.transform.position = spawnTarget.position;
		gameObject.rigidbody.AddForce(startingVelocity, ForceMode.Impulse);
	}
	
	protected override void _OnTriggerEnter(Collider other){	
		base._OnTriggerEnter(other);
		if (!gameObject.rigidbody.isKinematic && other.gameObject.layer == 12 
			&& Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10f, trackMask)) {
			gameObject.rigidbody.isKinematic = true;
			gameObject.transform.up = hitInfo.normal;
			// Unlike LandMine, the trap is placed on the hit point itself and aligned by its up
			// axis.
			gameObject.transform.position = hitInfo.point;
			
			right.SetActive(true);
			left.transform.localPosition = new Vector3(11,0,0);
			
			detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999f);
			DetectorDropAmmo script = (DetectorDropAmmo)detectorDropObj.GetComponent<DetectorDropAmmo>();
			script.dropTransform = transform;
			if (Shooter != null) {
				script.shooterCar = Shooter;
			}
			detectorDropObj.GetComponent<SphereCollider>().radius = 0.2f;
		}
	}
}
