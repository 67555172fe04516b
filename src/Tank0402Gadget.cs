/*
 * Runs two saw arms. The saw becomes ready 30 seconds after the last deactivation. Then a trigger
 * entry from a live root on layer 14 swings both arms out, pins that car at its offset, freezes
 * its rigidbody, adds an ailment and plays a sound. After 0.5 s it deals half the car's max
 * health. OnUpdate holds the target for up to 2.5 s, raycasts for sparks from each arm and spins
 * the blades. DeActivateSaw swings the arms back, releases the target and restarts the cooldown.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Tank0402Gadget : TankGadgetBase {
	public Transform		leftSawTransform;
	public Transform		rightSawTransform;
	
	public Transform		leftSawBladeTransform;
	public Transform		rightSawBladeTransform;

	public Vector3			leftSawUnactiveRot;
	public Vector3			leftSawActiveRot;
	public Vector3			rightSawUnactiveRot;
	public Vector3			rightSawActiveRot;
	
	private float			sawCooldown			=  30f;
	private float			activateDuration	=   2.5f;
	private float			sparkInterval		=   0.1f;
	private float			rotateAcceleration	=  60f;
	private float			maxRotateSpeed		= 120f;

	private Transform		targetCar;
	private Vector3			targetLockOfset;

	/// <summary>
	/// Start calls DeActivateSaw, which zeroes this, so the saw is unavailable for the first 30
	/// seconds.
	/// </summary>
	private float			timeSinceLastActivateSaw;
	private bool			isSawActivated;
	private float			timeSinceStartActivation;
	private float			timeSinceLastSpark;
	private float			sawHandLength;
	private float			rotateSpeed;

	private Rect			sawRect;
	public Texture			sawTex;
	public Texture			sawGrayTex;
	private GUIStyle		labelStyle;
	private int				controlType;
	
	// Use this for initialization
	protected override void _Start () {
		labelStyle					= new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f / 255f, 183f / 255f, 0f / 255f, 1f);
		
		UpdateRects(InputManager.ControlType);

		// This puts the arms at their rest rotation and starts the cooldown. sawHandLength, the
		// left arm-to-blade distance, sets the spark ray length.
		DeActivateSaw();
		sawHandLength				= (leftSawBladeTransform.position - leftSawTransform.position).magnitude;
	}

	// Update is called once per frame
	private void Update () {
		if (controlType != InputManager.ControlType)		UpdateRects(InputManager.ControlType);
	}

	private void UpdateRects (int _typeController) {
		controlType				= _typeController;
		float _iconSize			= Screen.width * 0.07f;
		sawRect					= new Rect((Screen.width - _iconSize) / (_typeController == 2 ? 4f : 2f), Screen.height - _iconSize * 1.2f, _iconSize, _iconSize);
	}

	public override void OnUpdate (float deltaTime) {
		if (isSawActivated) {
			timeSinceStartActivation	+= deltaTime;
			timeSinceLastSpark			+= deltaTime;

			// An activation lasts 2.5 seconds, and the cooldown only restarts when DeActivateSaw
			// runs here.
			if (timeSinceStartActivation >= activateDuration)
				DeActivateSaw();
			else if (targetCar != null) {
				targetCar.transform.position = parent.carTransform.position + targetLockOfset;

				if (timeSinceLastSpark >= sparkInterval) {
					timeSinceLastSpark -= sparkInterval;
					CreateSparksAndImpactSound();
				}

				// Blades spin only while a target is held, gaining 60 per second up to 120. At 120
				// that is 2 turns, or 720 degrees, per second, reached after 2 seconds.
				if (rotateSpeed < maxRotateSpeed) {
					rotateSpeed += deltaTime * rotateAcceleration;
				}
				float _rotateRate = rotateSpeed / 60f;
				leftSawBladeTransform.RotateAroundLocal(Vector3.forward, 360f * _rotateRate * deltaTime);
				// The right blade turns about the opposite axis, so the two blades mirror each
				// other.
				rightSawBladeTransform.RotateAroundLocal(Vector3.back, 360f * _rotateRate * deltaTime);
			}
			else if (timeSinceStartActivation > 2f)
				DeActivateSaw();
		}

		// Time counted during an activation is discarded when DeActivateSaw zeroes it.
		if (timeSinceLastActivateSaw < sawCooldown)
			timeSinceLastActivateSaw += deltaTime;
	}

	protected override void _OnTriggerEnter (Collider other) {
		if (timeSinceLastActivateSaw >= sawCooldown && !isSawActivated && other.transform.root.gameObject.layer == 14 && !other.transform.root.GetComponent<Car>().IsDied) {
			targetCar	= other.transform.root;
			ActivateSaw();
		}
	}

	protected override void _OnTriggerExit (Collider other) {
		if (targetCar != null && timeSinceStartActivation > 1f && other.transform.root == targetCar) {
			// The target is released after more than 1 second of activation, on every instance.
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
			targetCar = null;
		}
	}

	private void ActivateSaw () {
		sTween.rotateTo(leftSawTransform.gameObject,	0.5f, 0f, leftSawActiveRot);
		sTween.rotateTo(rightSawTransform.gameObject,	0.5f, 0f, rightSawActiveRot);
		
		isSawActivated							= true;
		timeSinceStartActivation				= 0f;
		timeSinceLastSpark						= sparkInterval;
		rotateSpeed								= 0f;
		// The offset is captured here, and OnUpdate uses it to keep the target pinned to this
		// tank.
		targetLockOfset							= targetCar.position - parent.carTransform.position;
		// The target is frozen on every instance, with no Photon client check.
		targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		
		Ailment _ailment						= new Ailment(30);
		_ailment.EffectDuration					= 2f;
		targetCar.GetComponentInChildren<Car>().AddAilment(_ailment);

		if (GameModel.PlayerCar != null) {
			if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f) {
				SoundManager.PlayClipEnum(SoundClipEnum.saw, 0f, parent.carTransform);
			}
		}

		// Damage waits 0.5 s, the length of the arm swing. If the target was released first, the
		// coroutine does nothing.
		StartCoroutine(DoSawDamaging(0.5f));
	}

	private IEnumerator DoSawDamaging (float delay) {
		yield return new WaitForSeconds(delay);

		if (targetCar != null) {
			Car _targetCarScript				= targetCar.GetComponentInChildren<Car>();

			if (!_targetCarScript.IsDying) {
				// && binds tighter than ||, so damage applies offline or when this client owns the
				// target.
				if (!NetworkControllerManager.HaveConnected() || NetworkControllerManager.HaveConnected() && _targetCarScript.IsMyNetwork()) {
					_targetCarScript.lastAttacker	= parent;
					_targetCarScript.InflictDamage(_targetCarScript.MaxHealth * 0.5f);
				}

				if (_targetCarScript.IsDying) {
					GamePresentation.staticScript.AddNotifications(_targetCarScript.carName + " has been sliced in half by " + parent.carName, true);

					// The kill is credited to the parent with ammo type Other wherever the target
					// is found dying.
					parent.ProcessKilledEnemy(BaseAmmunition.TypeAmmo.Other);
				}
			}
		}
	}

	private void DeActivateSaw () {
		sTween.rotateTo(leftSawTransform.gameObject,	0.5f, 0f, leftSawUnactiveRot);
		sTween.rotateTo(rightSawTransform.gameObject,	0.5f, 0f, rightSawUnactiveRot);
		
		if (targetCar != null) {
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
		targetCar								= null;

		isSawActivated							= false;
		timeSinceLastActivateSaw				= 0f;
	}

	private void CreateSparksAndImpactSound () {
		// The rays only hit colliders on layer 14.
		int _mask				= 1 << 14;
		bool _impacted			= false;
		RaycastHit _hit;

		// Each ray starts 0.5 units above an arm pivot and runs along the tank's forward for
		// sawHandLength + 2. Sparks are placed at the hit and parented to that arm.
		if (Physics.Raycast(leftSawTransform.position + 0.5f * Vector3.up, parent.carTransform.forward, out _hit, sawHandLength + 2, _mask)) {
			GameObject _spark	= EffectManager.ShowEffect(GraphicalEffect.Sparks, _hit.point, 0.1f);
			_spark.transform.parent		= leftSawTransform;
			_impacted			= true;
		}

		if (Physics.Raycast(rightSawTransform.position + 0.5f * Vector3.up, parent.carTransform.forward, out _hit, sawHandLength + 2, _mask)) {
			GameObject _spark	= EffectManager.ShowEffect(GraphicalEffect.Sparks, _hit.point, 0.1f);
			_spark.transform.parent		= rightSawTransform;
			_impacted			= true;
		}

		// The impact sound plays near the local player car whether or not either ray hit.
		if (GameModel.PlayerCar != null) {
			if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f) {
				SoundManager.PlayClipEnum(SoundClipEnum.saw_impact, 0f, transform);
			}
		}
	}

	protected override void _OnGUI ()
	{
		if (timeSinceLastActivateSaw >= sawCooldown) {
			GUI.DrawTexture(sawRect,		sawTex);
		} else {
			GUI.DrawTexture(sawRect,		sawGrayTex);
			// Shows whole seconds until the saw is ready, for example 30 − 7.8 is shown as 22.
			ShadowAndOutline.DrawOutline(sawRect, Mathf.RoundToInt(sawCooldown - timeSinceLastActivateSaw).ToString(), labelStyle, Color.black);
		}
	}
}
