/*
 * Implements a saw gadget that grabs one enemy car and deals damage equal to its full max health
 * in a single hit. Arming happens when a trigger collider enters after the 60 second cooldown. The
 * collider's root must be on layer 14 and its Car must not be dead. ActivateSaw holds the target
 * at a fixed offset from this tank, adds an ailment and applies the damage. OnUpdate times the
 * activation, makes sparks while the target is held, counts the cooldown and spins the blade once
 * the saw is ready. _OnGUI draws a ready icon, or a grey icon with the seconds left.
 */
using UnityEngine;

public class Tank0204Gadget : TankGadgetBase {
	public Transform	sawBladeTransform;

	/// <summary>
	/// timeSinceLastActivateSaw starts at 0, so the saw first becomes ready after 60 seconds of
	/// OnUpdate time.
	/// </summary>
	private float		sawCooldown			=   60f;
	private float		activateDuration	=    1f;
	private float		sparkInterval		=  0.1f;
	private float		rotateAcceleration	= 60f;
	private float		maxRotateSpeed		= 120f;

	private Transform	targetCar;
	private Vector3		targetLockOfset;

	private float		timeSinceLastActivateSaw;
	private bool		isSawActivated;
	private float		timeSinceStartActivation;
	private float		timeSinceLastSpark;
	private float		rotateSpeed;

	private Rect		sawRect;
	public Texture		sawTex;
	public Texture		sawGrayTex;
	private GUIStyle	labelStyle;
	private int			controlType;

	protected override void _Start () {
		labelStyle					= new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f / 255f, 183f / 255f, 0f / 255f, 1f);

		UpdateRects(InputManager.ControlType);
	}
	
	// Update is called once per frame
	private void Update () {
		if (controlType != InputManager.ControlType)		UpdateRects(InputManager.ControlType);
	}

	private void UpdateRects (int _typeController) {
		controlType				= _typeController;
		float _iconSize			= Screen.width * 0.07f;
		// The icon is 7% of the screen width, centred for most control types and placed at a
		// quarter width for type 2. Example: width 1000 and height 600 give a 70 px icon at x 465
		// (or 232.5 for type 2) and y 516.
		sawRect					= new Rect((Screen.width - _iconSize) / (_typeController == 2 ? 4f : 2f), Screen.height - _iconSize * 1.2f, _iconSize, _iconSize);
	}

	public override void OnUpdate (float deltaTime) {
		if (isSawActivated) {
			timeSinceStartActivation	+= deltaTime;
			timeSinceLastSpark			+= deltaTime;

			// The activation ends once activateDuration has passed, whether or not a target is
			// still held.
			if (timeSinceStartActivation >= activateDuration)
				DeActivateSaw();
			else if (targetCar != null) {
				// The target is re-placed every update at the offset captured in ActivateSaw, so
				// it moves with this tank.
				targetCar.transform.position = parent.carTransform.position + targetLockOfset;

				if (timeSinceLastSpark >= sparkInterval) {
					// Subtracting the interval instead of zeroing it keeps the 0.1 s cadence.
					// ActivateSaw presets the timer so the first spark comes on the first update.
					timeSinceLastSpark -= sparkInterval;
					CreateSparksAndImpactSound();
				}
			}
			else if (timeSinceStartActivation > 2f)
				DeActivateSaw();
		}

		if (timeSinceLastActivateSaw < sawCooldown) {
			timeSinceLastActivateSaw += deltaTime;

			// On the update where the cooldown completes, the loop sound starts only if the local
			// player car is within 20 units (squared distance 400).
			if (timeSinceLastActivateSaw >= sawCooldown && GameModel.PlayerCar != null) {
				if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f) {
					SoundManager.PlayClipEnum(SoundClipEnum.saw_loop_start);
					SoundManager.PlayClipLoop(SoundClipEnum.saw_loop, 0.18f, "Saw0204");
				}
			}
		}
		else {
			// Once the saw is ready, the blade speeds up by 60 per second toward 120. Rate is
			// speed / 60 turns per second, so 120 gives 720 degrees per second.
			if (rotateSpeed < maxRotateSpeed) {
				rotateSpeed += deltaTime * rotateAcceleration;
			}
			float _rotateRate = rotateSpeed / 60f;
			sawBladeTransform.RotateAroundLocal(Vector3.right, 360f * _rotateRate * deltaTime);
		}
	}

	private void CreateSparksAndImpactSound () {
		// Sparks and impact sound appear only near the local player car. The sparks are parented
		// to this tank so they follow it.
		if (GameModel.PlayerCar != null) {
			if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f) {
				GameObject _spark		= EffectManager.ShowEffect(GraphicalEffect.Sparks, sawBladeTransform.position, 0.1f);
				_spark.transform.parent	= parent.carTransform;
				SoundManager.PlayClipEnum(SoundClipEnum.saw_impact, 0f, transform);
			}
		}
	}

	protected override void _OnTriggerEnter (Collider other) {
		// Arms only when the cooldown is complete, no activation is running, the collider's root
		// is on layer 14 and that root's Car is not dead.
		if (timeSinceLastActivateSaw >= sawCooldown && !isSawActivated && other.transform.root.gameObject.layer == 14 && !other.transform.root.GetComponent<Car>().IsDied) {
			targetCar					= other.transform.root;
			ActivateSaw();
		}
	}

	protected override void _OnTriggerExit (Collider other) {
		// Releases only the held target, and only after more than one second of activation. The
		// rigidbody is left untouched on non-master clients.
		if (targetCar != null && timeSinceStartActivation > 1f && other.transform.root == targetCar) {
			if (!PhotonNetwork.isNonMasterClientInRoom) {
				targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
			}
			targetCar					= null;
		}
	}

	private void ActivateSaw () {
		isSawActivated							= true;
		timeSinceLastActivateSaw				= 0f;
		timeSinceStartActivation				= 0f;
		timeSinceLastSpark						= sparkInterval;
		rotateSpeed								= 0f;
		// The offset is captured once here and reused by OnUpdate to pin the target.
		targetLockOfset							= targetCar.position - parent.carTransform.position;

		// On non-master clients in a Photon room the target's physics is not frozen.
		if (!PhotonNetwork.isNonMasterClientInRoom) {
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		}

		Ailment _ailment						= new Ailment(30);
		_ailment.EffectDuration					= 2f;
		targetCar.GetComponentInChildren<Car>().AddAilment(_ailment);

		// Damage is applied at once on activation, while sparks continue through OnUpdate.
		DoSawDamaging();
	}

	private void DeActivateSaw () {
		if (targetCar != null) {
			// Unlike activation and trigger exit, this unfreezes the target with no Photon client
			// check.
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
		targetCar								= null;

		// The guard keeps repeated calls from replaying the end clip or stopping the loop twice.
		if (isSawActivated) {
			isSawActivated						= false;
			rotateSpeed							= 0f;
			
			SoundManager.StopLoopingClip("Saw0204");
			SoundManager.PlayClipEnum(SoundClipEnum.saw_loop_end);
		}
	}

	private void DoSawDamaging () {
		if (targetCar != null) {
			Car _targetCarScript				= targetCar.GetComponentInChildren<Car>();

			if (!_targetCarScript.IsDying)
			{
				// The damage is applied only offline or when the target belongs to this client.
				// The dying check still runs on every instance, so the notification shows wherever
				// the car is dying.
				if (!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && _targetCarScript.IsMyNetwork()))
				{
					_targetCarScript.lastAttacker	= parent;
					_targetCarScript.InflictDamage(_targetCarScript.MaxHealth);
				}

				if (_targetCarScript.IsDying)
				{
					GamePresentation.staticScript.AddNotifications(_targetCarScript.carName + " has been sliced in quarters by " + parent.carName, true);
				}
			}
		}
	}

	protected override void _OnGUI ()
	{
		if (timeSinceLastActivateSaw >= sawCooldown) {
			GUI.DrawTexture(sawRect,		sawTex);
		} else {
			GUI.DrawTexture(sawRect,		sawGrayTex);
			// Shows whole seconds left, for example 60 − 12.6 = 47.4 is shown as 47.
			ShadowAndOutline.DrawOutline(sawRect, Mathf.RoundToInt(sawCooldown - timeSinceLastActivateSaw).ToString(), labelStyle, Color.black, labelStyle.normal.textColor, 1f);
		}
	}
}
