/*
 * Camera rig controller that registers its single live instance in Awake and exposes it through
 * static methods, so callers can steer the camera without holding a reference. Start finds the
 * camera and the follow, rotation, tween and look-at components on the rig, and most static
 * methods use them without null checks, so they must be called only after Start. Update eases the
 * field of view toward a stored target and applies a decaying random shake. Coroutines clear the
 * follow target or change the follow distance for a while, then restore the saved value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour 
{
	/// <summary>
	/// Holds whichever instance ran Awake last; static members without a null check throw if no rig
	/// exists.
	/// </summary>
	private static CameraControl staticScript;
	
	private SmoothFollowBySmoothDamp smfl;
	private SmoothFollowRoration smlr;
	
	private iTweenEvent ite;
	private SmoothLookAt smla;

	private Camera mainCamera;
	private Vector3 originPosition;
    private Quaternion originRotation;
    public float shake_decay;
    public float shake_intensity;
    
    /// <summary>
    /// Start seeds this with the camera's current field of view, so Update changes nothing until
    /// SmoothChangeFOV sets a new value.
    /// </summary>
    private static float _newFOV;

	public static SmoothFollowBySmoothDamp SmoothFollowScript
	{
		get
		{
			return staticScript.smfl;
		}
		set
		{
			staticScript.smfl = value;
		}
	}

	public static SmoothFollowRoration SmoothFollowRorationScript
	{
		get
		{
			return staticScript.smlr;
		}
		set
		{
			staticScript.smlr = value;
		}
	}

	public static iTweenEvent iTweenEventScript
	{
		get
		{
			return staticScript.ite;
		}
		set
		{
			staticScript.ite = value;
		}
	}

	public static SmoothLookAt smoothLookAtScript
	{
		get
		{
			return staticScript.smla;
		}
		set
		{
			staticScript.smla = value;
		}
	}

	/// <summary>
	/// Falls back to Camera.main when no rig has registered.
	/// </summary>
	public static Transform ParentCamera
	{
		get
		{
			if (staticScript != null)
			{
				return staticScript.transform;
			}
			else
			{
				return Camera.main.transform;
			}
		}
	}

	public static Transform ChildCamera
	{
		get
		{
			if (staticScript != null)
			{
				// Assumes the rig has at least one child; GetChild(0) throws otherwise.
				return staticScript.transform.GetChild(0);
			}
			else
			{
				return Camera.main.transform;
			}
		}
	}

	void Awake()
	{
		staticScript = this;
	}

	// Use this for initialization
	void Start () 
	{
		mainCamera = transform.GetComponentInChildren<Camera>();
		_newFOV = mainCamera.fieldOfView;

		smfl = gameObject.GetComponent<SmoothFollowBySmoothDamp>();
		smlr = gameObject.GetComponentInChildren<SmoothFollowRoration>();

		ite = gameObject.GetComponent<iTweenEvent>();
		smla = gameObject.GetComponent<SmoothLookAt>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves 20 degrees per second toward the target and clamps any overshoot. Example: from 60
		// to 70 at 60 frames per second, each step is about 0.33, so it arrives in 0.5 seconds.
		if (_newFOV > mainCamera.fieldOfView)
		{
			mainCamera.fieldOfView += 20f * Time.deltaTime;
			if (mainCamera.fieldOfView > _newFOV)
			{
				mainCamera.fieldOfView = _newFOV;
			}
		}
		
		if (_newFOV < mainCamera.fieldOfView)
		{
			mainCamera.fieldOfView -= 20f * Time.deltaTime;
			if (mainCamera.fieldOfView < _newFOV)
			{
				mainCamera.fieldOfView = _newFOV;
			}
		}

		// With the fixed decay of 0.002 per frame, an intensity of 0.1 lasts 50 frames.
		if (shake_intensity > 0)
        {
            Shaking();
        }
	}
	
	// Disable slide camera
	public static void DisableSlideCamera()
	{
		if (staticScript == null) { return; }
		
		// Disabling the running iTween component halts any slide tween on the rig.
		iTween itween = staticScript.GetComponent<iTween>();
		if (itween != null)
		{
			itween.enabled = false;
		}

		if (smoothLookAtScript != null)
		{
			smoothLookAtScript.enabled = false;
		}
	}
	
	// For Camera follow function
	public static void SetFollowTransform(Transform playerTankTransform)
	{
		SetFollowTransform(playerTankTransform, false);
	}

	public static void SetFollowTransform(Transform playerTankTransform, bool isImmediately)
	{
		if (playerTankTransform != null)
		{
			Debug.Log("SetFollowTransform: " + playerTankTransform.name);
			// A non-immediate switch starts from the real current gap to the new target. An
			// immediate switch uses the configured distance at once.
			if (!isImmediately)
			{
				staticScript.smfl.currentDistance = Vector3.Distance (playerTankTransform.position, ParentCamera.position);
			}
			else
			{
				staticScript.smfl.currentDistance = staticScript.smfl.distance;
			}
		}

		// Assigned even when null, which stops following.
		staticScript.smfl.target = playerTankTransform;
	}

	public static void ChangeToViewOtherMode()
	{
		staticScript.smfl.ChangeToViewOtherMode();
	}

	public static void ChangeToViewPlayerMode()
	{
		staticScript.smfl.ChangeToViewPlayerMode();
	}

	public static Transform GetCameraFollowTarget()
	{
		return staticScript.smfl.target; 
	}

	public static void SmoothChangeFOV(float newFOV)
	{
		_newFOV = newFOV;
	}

	// Stop follow tank
	public static void StopFollowFunction()
	{
		staticScript.smfl.target = null;
	}

	public static void DisableFollowFunction(float duration, bool shouldMoveBack)
	{
		Debug.Log("DisableFollowFunction");

		// Returns early when nothing is followed, so the coroutine never saves and restores a null
		// target.
		if (staticScript.smfl.target == null) { return; }
		staticScript.StartCoroutine(staticScript.IEDisableFollowFunction(duration, shouldMoveBack));
	}
	
	public static void DisableLookAtFunction()
	{
		if (staticScript.smla.target == null) { return; }
		staticScript.smla.target = null;
	}

	// Stop follow tank for [duration]
	private IEnumerator IEDisableFollowFunction(float duration, bool shouldMoveBack)
	{
		if (shouldMoveBack)
		{
			// Tweens the rig 10 units backward along its facing over 0.5 seconds.
			sTween.moveTo(gameObject, 0.5f, 0, transform.position - 10 * transform.forward);
		}

		// The saved target is restored after the wait and overwrites any target set in the
		// meantime.
		Transform target = staticScript.smfl.target;
		staticScript.smfl.target = null;
		yield return new WaitForSeconds(duration);
		staticScript.smfl.target = target;
	}
	
	// For Camera follow function
	// Lui lai ve phia sau [duration]
	public static void MoveBack(float duration)
	{
		if (staticScript.smfl.target == null) { return; }
		staticScript.StartCoroutine(staticScript.IEMoveBack(duration));
	}

	private IEnumerator IEMoveBack(float duration)
	{
		float oldDistance = staticScript.smfl.distance;
		// While the wait runs, the follow distance is 10 instead of its configured value.
		staticScript.smfl.distance = 10f;
		yield return new WaitForSeconds(duration);
		staticScript.smfl.distance = oldDistance;
	}

	// For Camera move to target
	public static void MoveToTarget(Transform _carTransform)
	{
		Hashtable hash = new Hashtable();
		// Places the rig 4 units behind and 2 above the player car, reaching it in 2.5 seconds.
		hash.Add("position", GameModel.PlayerCar.carTransform.position - GameModel.PlayerCar.carTransform.forward * 4f + GameModel.PlayerCar.carTransform.up * 2f);
		hash.Add("time", 2.5f);
		iTween.MoveTo(staticScript.gameObject, hash);
		hash.Clear();
		// Pitches the rig to 14 degrees about x over the same 2.5 seconds.
		hash.Add("x", 14f);
		hash.Add("time", 2.5);
		iTween.RotateTo(staticScript.gameObject, hash);
	}

	// Show effect click skill
	public static void ShowEffectClickSkillButton(SkillForm _skillForm)
	{
		GameObject effect =  EffectManager.ShowEffect(GraphicalEffect.ClickSkillButton, new Vector3(0, 0, 0), 1f);

		// Parenting to the camera makes the local position below a camera-space offset.
		effect.transform.parent = staticScript.mainCamera.transform;
		effect.transform.localPosition = GetPositionEffectClickSkillButton(_skillForm, InputManager.ControlType);
	}

	// Set vi tri effect khi bam skill.
	public static Vector3 GetPositionEffectClickSkillButton(SkillForm _skillForm, int typeController)
	{
		Vector3 posTran = Vector3.zero;
		// Control type 2 uses one offset table and every other type uses the other. Skill forms
		// not listed get Vector3.zero.
		if (typeController == 2)
		{
			if (_skillForm == SkillForm.Homing)
			{
				posTran = new Vector3(-0.318f, -1.075f, 1.918f);
			}
			else if (_skillForm == SkillForm.Global)
			{
				posTran = new Vector3(0.272f, -1.136f, 2.062f);
			}
			else if (_skillForm == SkillForm.Drop)
			{
				posTran = new Vector3(-0.566f, -1.052f, 1.858f);
			}
		}
		else
		{
			if (_skillForm == SkillForm.Homing)
			{
				posTran = new Vector3(1.25f, -0.65f, 2.5f);
			}
			else if (_skillForm == SkillForm.Global)
			{
				posTran = new Vector3(1.6f, -0.25f, 2.5f);
			}
			else if (_skillForm == SkillForm.Drop)
			{
				posTran = new Vector3(1.3f, -1.13f, 2.5f);
			}
		}

		return posTran;

	}

	// Set vi tri effect khi xep hang.
	public static Vector3 GetPositionEffectStanding(int ranhNumber)
	{
		// Ranks outside 1 to 3 get Vector3.zero.
		Vector3 posTran = Vector3.zero;

		// Ranh 1 
		if (ranhNumber == 1)
		{
			posTran = new Vector3(-2.7f, 0.53f, 3.2f);
		}
		// Ranh 2
		else if (ranhNumber == 2)
		{
			posTran = new Vector3(-2.72f, 0.26f, 3.26f);
		}
		// Ranh 3
		else if (ranhNumber == 3)
		{
			posTran = new Vector3(-2.74f, -0.1f, 3.2f);
		}

		return posTran;
	}

	// For view Awards
	public static void ViewAwards(Transform _posCamera, Transform podiumObj)
	{
		// The very long duration keeps following off for the whole awards view. If nothing is
		// followed, it returns before clearing anything.
		DisableFollowFunction(9999, false);

		// Parenting to the anchor and zeroing the local position and angles puts the rig exactly
		// at the anchor's pose.
		staticScript.transform.parent = _posCamera;
		staticScript.transform.localPosition = Vector3.zero;
		staticScript.transform.localEulerAngles = Vector3.zero;
		smoothLookAtScript.target = podiumObj;
		smoothLookAtScript.enabled = true;
	}
	
	// For force look at target tank
	public static void LookAt(Transform targetTransform)
	{
		smoothLookAtScript.target = targetTransform;
	}

	// For moving camera when shaking
	void Shaking() 
	{
        // Jitters around the position stored by Shake, so the rig does not track moving targets
        // while it shakes.
        transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
        shake_intensity -= shake_decay;
    }
    
    // Start shaking
    public static void Shake(float shakeItensity)
    {
    	// The decay is fixed per frame, so the length of a shake depends on the frame rate.
    	staticScript.originPosition = staticScript.transform.position;
    	staticScript.shake_intensity = shakeItensity;
    	staticScript.shake_decay = 0.002f;
    }
}
