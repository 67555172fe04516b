/*
 * Gives a car a nitro that flies it along the upcoming checkpoints, and a rear shield that damages
 * cars it touches. On nitro activation it builds a list of checkpoint positions. OnUpdate then
 * moves the car toward each point in turn at flySpeed until flyDuration has passed, and switches
 * off the particles, the camera FOV and the rigidbody freeze half a second before that. Shield
 * contacts arrive through the gadget's own trigger or through DetectBackImpact. Each contact deals
 * half of the other car's MaxHealth and starts a five-second cooldown for that car in
 * invulCountdown, which OnUpdate counts down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tank0403Gadget : TankGadgetBase {

	private float flyDuration = 3.5f;
	private float flySpeed = 50f;
	private float totalRotateDegree = 120f;

	/// <summary>
	/// Upcoming checkpoint positions, each raised one unit; SetFlyTarget consumes them from the
	/// front.
	/// </summary>
	private List<Vector3> flyingPath;
	private bool isAutomaticControl;
	private bool isNitroFiring;
	/// <summary>
	/// Drives two cut-offs: automatic control ends at flyDuration, and the nitro effects end at
	/// flyDuration - 0.5.
	/// </summary>
	private float timeSinceStartFlying;

	private Vector3 targetFlyPoint;
	private Vector3 flyDirection;

	private bool isSpeedCamera;
	private float rotatedDegree;

	private List<ParticleSystem> allParticleSystems = new List<ParticleSystem>();
	public GameObject[] nitroObj;

	public Transform backShieldTransform;

	/// <summary>
	/// Per-car cooldown in seconds before the rear shield can hit that car again; stays null until
	/// cars exist, so triggers before then are ignored.
	/// </summary>
	private Dictionary<Car, float> invulCountdown;

	public Transform sparkTransform;
	public Texture heatedTexture;
	/// <summary>
	/// Captured in _Start so HeatShield can put the shield's original texture back.
	/// </summary>
	private Texture normalTexture;
	private Car carScriptCollider;

	protected override void _Start() {

		// Gathers the particle systems under every nitro object and silences them, so they emit
		// only during a flight.
		foreach (GameObject obj in nitroObj) {
			allParticleSystems.AddRange(obj.GetComponentsInChildren<ParticleSystem>());
		}
		foreach (ParticleSystem pSystem in allParticleSystems) {
			pSystem.enableEmission = false;
		}

		// The cooldown dictionary needs the car list, which may still be empty at this point, so a
		// coroutine fills it later.
		StartCoroutine(CheckFillDictionary());

		normalTexture = backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture;
	}

	/// <summary>
	/// Polls once per second until GameModel.AllCars has entries, then gives every car except the
	/// owner a zero cooldown. Cars that show up later are added on first contact in
	/// _OnTriggerEnter.
	/// </summary>
	private IEnumerator CheckFillDictionary() {
		while (GameModel.AllCars.Count == 0) {
			yield return new WaitForSeconds(1f);
		}
		invulCountdown = new Dictionary<Car, float>();
		for (int i = 0; i < GameModel.AllCars.Count; i++) {
			if (GameModel.AllCars[i] != parent) {
				invulCountdown.Add(GameModel.AllCars[i], 0f);
			}
		}
	}

	public override void OnNitroActivation (out bool shouldOverrideNitroEffect) {
		shouldOverrideNitroEffect = true;

		rotatedDegree = 0f;

		if (parent.IsMine()) {
			CameraControl.SmoothChangeFOV(80f);
			isSpeedCamera = true;
		}

		isNitroFiring = true;

		// The ailment lasts half a second less than the flight: with flyDuration 3.5 it runs for 3
		// s.
		Ailment ailm = new Ailment(10);
		ailm.EffectDuration = (float)(flyDuration - 0.5f);
		parent.AddAilment (ailm);

		// Freezing the rigidbody keeps physics from fighting the direct position writes in Flying.
		// It is skipped on non-master clients, matching the release in DisableFlyingNitro.
		if (!PhotonNetwork.isNonMasterClientInRoom) {
			parent.carRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}

		// The path must exist before SetFlyTarget reads flyingPath[0].
		CalculateFlyingPath();
		
		isAutomaticControl = true;
		timeSinceStartFlying = 0f;
		SetFlyTarget();

		if (parent.IsMine()) {
			GameObject vfx = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, parent.carTransform.position + Vector3.up, flyDuration);
			vfx.transform.parent = parent.carTransform;
			vfx.transform.forward = parent.carTransform.forward;
		}

		foreach (ParticleSystem pSystem in allParticleSystems) {
			pSystem.enableEmission = true;
		}
	}

	/// <summary>
	/// Starts from the checkpoint after the current one and records the 40 that follow, so the
	/// first target is two checkpoints ahead. At 50 units/s over 3.5 s the car covers about 175
	/// units, which bounds how many of these points it consumes.
	/// </summary>
	void CalculateFlyingPath () {
		flyingPath = new List<Vector3>();

		Checkpoint curCheckpoint = parent.CurrentCheckPointTranform.GetNextCheckPoint();
		for (int i=0; i<40; i++) {
			Checkpoint nextCheckpoint = curCheckpoint.GetNextCheckPoint();
			flyingPath.Add(nextCheckpoint.transform.position + Vector3.up);
			Debug.DrawLine(curCheckpoint.transform.position, nextCheckpoint.transform.position);
			curCheckpoint = nextCheckpoint;
		}
	}

	/// <summary>
	/// Takes the front point as the target and aims from the car's current position. It needs at
	/// least one point left in flyingPath.
	/// </summary>
	void SetFlyTarget () {
		targetFlyPoint = flyingPath[0];
		flyDirection = (targetFlyPoint - parent.carTransform.position).normalized;
		flyingPath.RemoveAt(0);
	}

	public override void OnUpdate (float deltaTime) {
		// Flying runs before the timer advances, so the frame that reaches flyDuration still moves
		// the car.
		if (isAutomaticControl) {
			Flying(deltaTime);
			timeSinceStartFlying += deltaTime;
			if (timeSinceStartFlying >= flyDuration) {
				isAutomaticControl = false;
			}

			// isNitroFiring makes this run once per flight; with the defaults it fires at 3.0 s.
			if (timeSinceStartFlying >= flyDuration - 0.5f && isNitroFiring) {
				isNitroFiring = false;
				isSpeedCamera = false;
				DisableFlyingNitro();
			}
		}

		if (invulCountdown != null) {
			// The keys are copied first because writing to the dictionary while enumerating its
			// Keys would invalidate the enumerator. A countdown can end slightly below zero, and
			// the > 0 check then stops it.
			foreach (Car car in new List<Car>(invulCountdown.Keys)) {
				float countdown = invulCountdown[car];

				if (countdown > 0) {
					countdown -= deltaTime;
					invulCountdown[car] = countdown;
				}
			}
		}
	}
	
	void DisableFlyingNitro () {
		if (parent.IsMine()) {
			isSpeedCamera = false;
			CameraControl.SmoothChangeFOV(60f);
		}
		
		if (!PhotonNetwork.isNonMasterClientInRoom) {
			parent.carRigidbody.constraints = RigidbodyConstraints.None;
		}
		
		foreach (ParticleSystem pSystem in allParticleSystems) {
			pSystem.enableEmission = false;
		}
	}
	
	/// <summary>
	/// Switches to the next point when the target is closer than this frame's step, comparing
	/// squared lengths. Example: flySpeed 50 and deltaTime 0.02 give a 1-unit step, so a target
	/// within 1 unit is replaced before moving.
	/// </summary>
	void Flying (float deltaTime) {
		Debug.DrawLine(parent.carTransform.position, targetFlyPoint, Color.yellow);
		Debug.DrawRay(parent.carTransform.position, flySpeed * deltaTime * flyDirection, Color.red);
		
		if ((targetFlyPoint - parent.carTransform.position).sqrMagnitude < (flySpeed * deltaTime * flyDirection).sqrMagnitude) {
			SetFlyTarget();
		}
			
		parent.carTransform.position += flySpeed * deltaTime * flyDirection;

		Utility.DampedRotate(5, flyDirection, parent.gameObject);
	}

	/// <summary>
	/// Only objects whose root is tagged Car count. A hit needs a living car other than the owner
	/// with its cooldown at or below zero. Damage is applied offline, or only by the instance that
	/// owns the struck car, so it lands once across clients. The cooldown, sparks and heated
	/// texture run on every instance.
	/// </summary>
	protected override void _OnTriggerEnter (Collider other) {
		
		if (other.transform.root.CompareTag("Car")) {
			
			carScriptCollider = other.transform.root.GetComponent<Car>();
			
			// Registers cars that were absent when CheckFillDictionary ran.
			if (invulCountdown != null && carScriptCollider != parent && !invulCountdown.ContainsKey(carScriptCollider)) {
				invulCountdown.Add(carScriptCollider, 0f);
			}
			if (!carScriptCollider.IsDying && invulCountdown != null && carScriptCollider != parent && invulCountdown[carScriptCollider] <= 0) {
				if (!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && carScriptCollider.IsMyNetwork())) {
					carScriptCollider.lastAttacker = parent;
					carScriptCollider.InflictDamage(carScriptCollider.MaxHealth / 2f);
				}
				invulCountdown[carScriptCollider] = 5f;
				CreateSparksAndImpactSound(sparkTransform.position);
				StartCoroutine(HeatShield());
				
				// Checked after the damage, so only the hit that kills the car earns the 50 gold
				// and the notice.
				if (carScriptCollider.IsDying) {
					GamePresentation.staticScript.AddNotifications(carScriptCollider.carName + " Perished while trying to kiss " + parent.carName, true);
					parent.RewardGold(50);
				}
			}
		}
	}

	/// <summary>
	/// Entry point for the separate shield collider, which routes into the same hit logic.
	/// </summary>
	public void DetectBackImpact (Collider other) {
		_OnTriggerEnter(other);
	}

	/// <summary>
	/// The spark effect is parented to sparkTransform and faces backward. The sound plays only if
	/// the player's car is within 20 units (400 squared).
	/// </summary>
	private void CreateSparksAndImpactSound (Vector3 sparkPos) {
		
		GameObject spark = EffectManager.ShowEffect(GraphicalEffect.Sparks, sparkPos, 5);
		spark.transform.forward = -sparkTransform.forward;
		spark.transform.parent = sparkTransform;

		if (GameModel.PlayerCar != null) {
			float distance = (parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude;
			if (distance < 400f) {
				SoundManager.PlayClipEnum(SoundClipEnum.pierce_metal, 0, this.transform);
			}
		}
	}

	/// <summary>
	/// Shows the heated texture for two seconds, then restores normalTexture.
	/// </summary>
	private IEnumerator HeatShield () {
		float duration = 2f;

		backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture = heatedTexture;
		
		yield return new WaitForSeconds(duration);
		
		backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture = normalTexture;
	}

}
