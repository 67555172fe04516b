/*
 * Simulates one tank-like vehicle in a race or deathmatch. It handles Unity physics for throttle,
 * turning and downforce, plus health, mana, ailments, pickups, checkpoints and laps, death and
 * respawn, the machine gun, and trail effects. Awake runs SetCar and SetCarGadget, Start reads the
 * track's checkpoints, and RPCSetOwnerSide (reached through SetOwnerSide) sets health and attaches
 * the controller that the trigger and reset code call into. Input methods such as TurnLeft, Brake
 * and MoveBack only change fields, which FixedUpdate turns into forces; torqueForce is zeroed
 * after each step. In a Photon room the owning view streams position, forward, scale and speed
 * through OnPhotonSerializeView, and other peers queue those samples and steer toward them in
 * FixedUpdate via NetworkChangePos. Many actions go through RPCs or NetworkControllerManager when
 * connected and run locally otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Car : MonoBehaviour
{
	/// <summary>
	/// Raised from OnCollisionEnter only for collisions that report at least one contact, and from
	/// OnCollisionExit on every exit, before this class does its own handling; handlers receive the
	/// raw Collision.
	/// </summary>
	public delegate void OnCollisionEnterEvent(Collision hit);
	public delegate void OnCollisionExitEvent(Collision hit);
	public event OnCollisionEnterEvent OnCollionEnterEventHandler;
	public event OnCollisionExitEvent OnCollionExitEventHandler;
	public Transform warningNotification;
	public Transform carTransform;
	/// <summary>
	/// Y scale captured in Awake; IERestoreHammerDown writes it back when a hammer squash ends.
	/// </summary>
	float firstCarScaleY;
	/// <summary>
	/// A tenth of the starting Y scale, the flattest point HammeringDown lerps to; a car with Y
	/// scale 1 squashes down to 0.1.
	/// </summary>
	float hammeredCarScaleY;
	public Transform carIcon;
	public Transform turretTransform;
	Quaternion turretRotation;
	public Transform centerOfMass;
	public Controller carController;
	public int ownerSide;
	Rigidbody _carRigidbody;
	public WheelCollider lfWheelCollider;
	public WheelCollider rfWheelCollider;
	public WheelCollider lbWheelCollider;
	public WheelCollider rbWheelCollider;
	/// <summary>
	/// Built by SetCar only for wheeled cars, in the order right-back, left-back, right-front,
	/// left-front, so indices 0 and 1 are the back wheels that CheckSkidMark and EnableNitroTrails
	/// use; it stays null for flying types.
	/// </summary>
	WheelCollider[] allWheels;
	Vector3[] allWheelLastPos;
	/// <summary>
	/// Airborne and fully-grounded states from the previous FixedUpdate; the landing sound fires on
	/// the step where lastFlying was true and the car is no longer fully airborne, and the dust
	/// trail is dropped while lastGrounded is false.
	/// </summary>
	bool lastFlying;
	bool lastGrounded = true;
	/// <summary>
	/// Seconds until Respawn; WaitToRespawn sets 15 and Update counts it down, calling Respawn once
	/// it crosses zero.
	/// </summary>
	float respawnCountdown;
	bool isDisconnected;
	public PhotonView _networkView;
	/// <summary>
	/// Becomes true once two received samples are queued, after which remote copies start replaying
	/// them in FixedUpdate.
	/// </summary>
	bool shouldStartUpdateNetworkPos;
	/// <summary>
	/// Sample the remote copy is currently moving toward; the list below holds the samples still
	/// waiting, oldest first.
	/// </summary>
	NetworkCarTransform networkCurrentCarTransform;
	List<NetworkCarTransform> networkCarTargetPositions = new List<NetworkCarTransform>();
	/// <summary>
	/// Speeds of the current and previous sample; NetworkChangePos lerps between them across the
	/// current segment.
	/// </summary>
	float networkCurrentVelocity;
	float networkPrevVelocity;
	/// <summary>
	/// Forward and scale the car had when the current segment began, used as the start points of
	/// the lerps in NetworkChangePos.
	/// </summary>
	Vector3 prevNetworkCarForward;
	Vector3 prevNetworkCarScale;
	Vector3 networkRotateSmoothVelocity = Vector3.zero;
	/// <summary>
	/// Photon timestamp of the last received sample; zero means nothing has arrived yet.
	/// </summary>
	double lastNetworkTimestamp;
	float timeSinceLastSerialize;
	/// <summary>
	/// Seconds left in the current replay segment; it can go negative, and the overshoot is carried
	/// into the next segment.
	/// </summary>
	float timeToReachNetworkTransform;
	/// <summary>
	/// Photon time at the previous FixedUpdate of a remote copy; zero makes the first step only
	/// record the time.
	/// </summary>
	double lastFramePhotonTime;
	/// <summary>
	/// Photon timestamp of the last sample this owner wrote, sent with RPCResetCar so peers can
	/// time their reset against their replay.
	/// </summary>
	double lastSendTimestamp;
	/// <summary>
	/// Sender-side timestamp of the sample being replayed, advanced by elapsed Photon time each
	/// FixedUpdate; RPCResetCar compares against it.
	/// </summary>
	public double clientProcessingTimestamp;
	GameObject carEngineSoundPlayer;
	public Renderer[] carRenderers;
	public Renderer carTransformRenderer;
	public Transform transformerTransform;
	public float transformDuration;
	BaseTransformer transformerScript;
	public Texture fullHPTexture;
	public Texture dirtyTexture;
	public bool isTransformer;
	bool isTransforming;
	/// <summary>
	/// Counts down only while isTransforming; RPCSetActive sets it to 9999 and EnableStaticModel
	/// runs once it reaches zero.
	/// </summary>
	public float transformFinishCountdown;
	/// <summary>
	/// Energy grows by one unit per second in tank form; reaching maxTransformEnergy (15 by
	/// default) turns a transformer into a robot, which then lasts currentTransformDuration seconds
	/// before TransformToTank.
	/// </summary>
	float currentTransformEnergy;
	public float maxTransformEnergy = 15f;
	float currentTransformDuration = 15f;
	float maxTransformDuration = 15f;
	/// <summary>
	/// FixedUpdate adds time here and calls LongFixedUpdate every 0.1 seconds; LongFixedUpdate
	/// counts superLongUpdateCountdown down from 10, so SuperLongUpdate runs about once a second.
	/// </summary>
	float timeSinceLastLongFixedUpdate;
	float longFixedUpdateInterval = 0.1f;
	int superLongUpdateCountdown = 10;
	public bool isTestingTorque;
	public bool isTestingTrail;
	bool isTrailing;
	TrailRenderer[] trailRenderers;
	GameObject[] skidMarkObjs;
	GameObject dustTrailObj;
	Renderer[] wheelRenderers;
	float disableDustCountdown;
	Material trailOilMaterials;
	Material skidMarkMaterial;
	Material trailNitroMaterials;
	/// <summary>
	/// Thresholds on a back wheel's sideways speed in the car's local frame: above 12 a skid mark
	/// starts, above 17 a dust trail and skid sound are added.
	/// </summary>
	int xSkidMarkVelocity = 12;
	int xDustTrailVelocity = 17;
	public int carNumber;
	public int carGoldCollec;
	public string carName;
	public string carType;
	public int carUpgrade;
	public bool isNetworkPlayer;
	public int currentRank;
	public bool isFlyingType;
	public bool isHeliFlyingUp;
	public bool isHeliFlyingDown;
	public float heliFlyingSpeed = 100f;
	public bool isUseSkill;
	public bool isSpeedUpHG;
	public Transform carModel;
	public Quaternion initRotateCarModel;
	public int networkNumber;
	/// <summary>
	/// Seconds since this car last fired, took damage or had its machine gun running; it starts
	/// large so a new car counts as long out of battle.
	/// </summary>
	public float timeSinceLastBattle = 9999f;
	public bool _doesNetworkControlAllowed = true;
	public List<TankGadgetBase> allTankGadgets = new List<TankGadgetBase>();
	public float carWidth = 1.6f;
	public CarFormEnum currentCarForm = CarFormEnum.Tank;
	public float torqueForceMultipler = 1f;
	bool isDirtyTex;
	/// <summary>
	/// Cleared for the local first-time player in single player, so InflictDamage cannot take
	/// health below 10 percent of MaxHealth.
	/// </summary>
	bool canGetBelow10PercentHP = true;
	float _currentHealth = 50f;
	float _maxHealth;
	int _attackDamage = 10;
	protected float _currentMana;
	protected float _maxMana = 100f;
	bool _hasBlockSnowBall;
	bool _hasBlockAssBack;
	bool _hasReflectAbility;
	bool _hasBlockGlobalAbility;
	bool _hasBlockSnowGlobal;
	bool _hasBlockRockets;
	bool _hasBlockNegativeEffect;
	bool _hasAutoFillNitro;
	/// <summary>
	/// Reflection is ready when timeSinceLastReflection has reached reflectCooldown; OnReflect
	/// zeroes it and Update adds time only for cars with the reflect ability.
	/// </summary>
	float reflectCooldown = 30f;
	float timeSinceLastReflection = 30f;
	/// <summary>
	/// Auto-fill nitro: nitroFullCountdown runs down from nitroFillDuration and sets nitroNo to 1
	/// once it reaches zero; LaunchNitro restarts it.
	/// </summary>
	float nitroFillDuration = 30f;
	float nitroFullCountdown = 30f;
	/// <summary>
	/// Offline AI cars ranked behind the player receive a nitro each time this 10 second countdown
	/// expires.
	/// </summary>
	float AINitroAutoCountdown = 10f;
	List<Skill> _learnedSkill = new List<Skill>();
	List<SkillForm> _skillFormList = new List<SkillForm>();
	SkillForm _currentSkillForm = SkillForm.Normal;
	/// <summary>
	/// Index into SkillFormList of the selected item form; -1 means none is selected and skills
	/// fire in Normal form.
	/// </summary>
	public int indexSkillForm = -1;
	public SkillForm destinateSkillForm = SkillForm.Drop;
	public SkillForm lottoingSkillForm;
	public bool isSkillChangedForm;
	public bool isLottoringForm;
	float _currentSpeed;
	float lastVerticalSpeed;
	float _horizontalSpeed;
	float _extraThrottleForce;
	float _modifierMaxSpeed;
	bool _isBrake;
	/// <summary>
	/// Seconds until an active brake releases itself; the IsBrake setter rearms it to 0.3 each time
	/// braking is switched on.
	/// </summary>
	float _releaseBrakeCountdown = 0.3f;
	int _lap = 1;
	bool isHackLap;
	Checkpoint _currentCheckPointTranform;
	public Transform nextImportantCheckPoint;
	/// <summary>
	/// Important checkpoints still to pass; a lap counts at the end point only once this reaches
	/// zero, and it is refilled after each lap.
	/// </summary>
	int numberOfImportantCheckpointRemain;
	Transform _blockParentTransform;
	int finishTime;
	bool isFinished;
	int positionMultiplay;
	bool isGoBack;
	bool isHammered;
	float timeSinceStartHammered;
	List<BaseAmmunition> _targetingAmmunitions = new List<BaseAmmunition>();
	float timeSinceLastUpdateAmmunitionList;
	float ammunitionListUpdateInterval = 1f;
	/// <summary>
	/// Seconds the car has been nearly stopped with no listed reason; after 2 seconds Update resets
	/// it to its checkpoint.
	/// </summary>
	float TIMERESETCAR;
	bool isReseting;
	bool _haveTargeted;
	bool _reserveControl;
	public Transform shadowTransform;
	Renderer shadowRenderer;
	RaycastHit rayShadowPlane;
	/// <summary>
	/// Largest ground distance among the last five shadow raycast hits kept in distantPlanes.
	/// </summary>
	float farthestDistantToGround;
	Vector3 latestGroundNormal;
	float distanceToGround;
	List<float> distantPlanes = new List<float>();
	bool haveGun;
	bool isFireGun;
	float timeGun;
	public Transform caseGunTransform;
	public Transform[] caseGunTransforms;
	public Transform gunTransform;
	public Transform[] gunTransforms;
	public Transform[] gunTransformsRobot;
	public Transform[] gunsFlash;
	public Transform[] gunsFlashRobot;
	public Transform gunAnimTransform;
	/// <summary>
	/// SuperLongUpdate ticks this while another car is ahead; the gun launches when it reaches
	/// zero, then it is refilled by 3, or by 5 for side 0.
	/// </summary>
	int turnOnMachineGunCountdown = 3;
	int nitroNo;
	public float timeNitroExist;
	float throttleForce;
	Vector3 throttleDirection;
	float brakeForce;
	float brakeCountdown;
	float torqueForce;
	public float evasionForce;
	public float _maxEngineForce = 300000f;
	public float maxTransformerEngineForce = 300000f;
	float maxSpeed = 35f;
	/// <summary>
	/// Gain on tilt input: a tilt turn adds turnValueAccelation[0] times (1 + accelAccel *
	/// accelerationValue).
	/// </summary>
	public static float accelAccel = 1.2f;
	bool isEngineStarted;
	bool isMovingBack;
	bool _isBangingWall;
	public float stopBangingWallCountdown;
	bool _isDying;
	bool _isDied;
	/// <summary>
	/// Seconds a dying car burns before Update leaves a corpse in race mode or starts the respawn
	/// wait otherwise; Die resets it to 2.
	/// </summary>
	float burnOutCountdown = 2f;
	public List<Ailment> ailmentList = new List<Ailment>();
	bool _needDirectAmmoCalculate;
	Vector3 oldPositionOfCar = Vector3.zero;
	Vector3 tempPositionOfCar;
	List<Vector3> lastTenPosition = new List<Vector3>();
	Vector3 networkVelocity = Vector3.zero;
	Car homingTarget;
	public TextMesh displayNameTextMesh;
	Vector3 lastPosCarTranform;
	public bool lockingStatus;
	float onCameraTimeCount;
	float recordedMaxSpeed;
	bool isLastTurnedLeft;
	bool holdTurnLeftMultiplay;
	bool holdTurnRightMultiplay;
	bool isRevertingTurret;
	Transform hittedTrashCarTransform;

	public Rigidbody carRigidbody
	{
		get { return _carRigidbody; }
		set { _carRigidbody = value; }
	}
	public float RespawnCountdown
	{
		get { return respawnCountdown; }
	}
	public bool DoesNetworkControlAllowed
	{
		get { return _doesNetworkControlAllowed; }
		set { _doesNetworkControlAllowed = value; }
	}
	public bool IsDirtyTex
	{
		get { return isDirtyTex; }
		set { isDirtyTex = value; }
	}
	public float CurrentHealth
	{
		get { return _currentHealth; }
		set
		{
			_currentHealth = value;
			// A value above MaxHealth re-enters this setter with MaxHealth, which stops there
			// because it is no longer greater; values below zero are kept as given.
			if (_currentHealth > MaxHealth)
			{
				CurrentHealth = MaxHealth;
			}
		}
	}
	public float MaxHealth
	{
		get { return _maxHealth; }
		set { _maxHealth = value; }
	}
	public int AttackDamage
	{
		get { return _attackDamage; }
		set { _attackDamage = value; }
	}
	public float CurrentMana
	{
		get { return _currentMana; }
	}
	public float MaxMana
	{
		// Mana caps at the active skill's mana cost, so a full bar is exactly one cast;
		// RestoreMana clamps to this.
		get { return CurrentSkill.ManaCost; }
	}
	public bool HasBlockSnowBall
	{
		get { return _hasBlockSnowBall; }
		set { _hasBlockSnowBall = value; }
	}
	public bool HasBlockAssBack
	{
		get { return _hasBlockAssBack; }
		set { _hasBlockAssBack = value; }
	}
	public bool HasReflectAbility
	{
		get { return _hasReflectAbility; }
	}
	public bool HasBlockGlobalAbility
	{
		get { return _hasBlockGlobalAbility; }
		set { _hasBlockGlobalAbility = value; }
	}
	public bool HasBlockSnowGlobal
	{
		get { return _hasBlockSnowGlobal; }
		set { _hasBlockSnowGlobal = value; }
	}
	public bool HasBlockRockets
	{
		get { return _hasBlockRockets; }
		set { _hasBlockRockets = value; }
	}
	public bool HasBlockNegativeEffect
	{
		get { return _hasBlockNegativeEffect; }
		set { _hasBlockNegativeEffect = value; }
	}
	public bool CanReflectAll
	{
		// Ready when the car has the ability and at least reflectCooldown seconds have passed
		// since OnReflect.
		get { return _hasReflectAbility && timeSinceLastReflection >= reflectCooldown; }
	}
	public int ReflectCountdown
	{
		// Whole seconds left on the reflect cooldown, truncated: with cooldown 30 and 12.7 seconds
		// passed it gives 17; it reaches zero or below once ready.
		get { return (int)(reflectCooldown - timeSinceLastReflection); }
	}
	public float CurrentSpeed
	{
		get { return _currentSpeed; }
		set { _currentSpeed = value; }
	}
	public float VerticalSpeed
	{
		get { return lastVerticalSpeed; }
	}
	public float HorizontalSpeed
	{
		get { return _horizontalSpeed; }
	}
	public float ExtraThrottleForce
	{
		get { return _extraThrottleForce; }
		set { _extraThrottleForce = value; }
	}
	public float ModifierMaxSpeed
	{
		get { return _modifierMaxSpeed; }
		set { _modifierMaxSpeed = value; }
	}
	public float FinalMaxSpeed
	{
		// Speed cap used by throttle, force application and crash volume; ModifierMaxSpeed adds to
		// or takes from the base maxSpeed set in SetCar.
		get { return maxSpeed + ModifierMaxSpeed; }
	}
	public bool IsBrake
	{
		get { return _isBrake; }
		set
		{
			_isBrake = value;
			// Switching the brake on arms a 0.3 second auto-release that FixedUpdate counts down;
			// a connected non-master client also tells the master about the brake.
			if (value)
			{
				ReleaseBrakeCountdown = 0.3f;
				if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom)
				{
					NetworkControllerManager.ClickBrakeCarClient();
				}
			}
		}
	}
	public float ReleaseBrakeCountdown
	{
		get { return _releaseBrakeCountdown; }
		set { _releaseBrakeCountdown = value; }
	}
	public int Lap
	{
		get { return _lap; }
		set { _lap = value; }
	}
	public Checkpoint CurrentCheckPointTranform
	{
		get { return _currentCheckPointTranform; }
		set { _currentCheckPointTranform = value; }
	}
	public Transform BlockParentTransform
	{
		get { return _blockParentTransform; }
		set
		{
			_blockParentTransform = value;
			// Entering a block zone is announced to the controller only when a non-null transform
			// is assigned; clearing it sends nothing.
			if (value != null)
			{
				carController.OnEnterBlockDetectionZone();
			}
		}
	}
	public int FinishTime
	{
		get { return finishTime; }
		set { finishTime = value; }
	}
	public bool IsFinished
	{
		get { return isFinished; }
		set { isFinished = value; }
	}
	public int PositionMultiplay
	{
		get { return positionMultiplay; }
		set { positionMultiplay = value; }
	}
	public bool IsGoBack
	{
		get { return isGoBack; }
		set { isGoBack = value; }
	}
	public List<BaseAmmunition> TargetingAmmunitions
	{
		get { return _targetingAmmunitions; }
	}
	public bool IsReseting
	{
		get { return isReseting; }
		set { isReseting = value; }
	}
	public bool HaveTargeted
	{
		get { return _haveTargeted; }
		set { _haveTargeted = value; }
	}
	public bool ReserveControl
	{
		get { return _reserveControl; }
		set { _reserveControl = value; }
	}
	public bool HaveGun
	{
		get { return haveGun; }
		set { haveGun = value; }
	}
	public int NitroNo
	{
		get { return nitroNo; }
		set { nitroNo = value; }
	}
	public float MaxEngineForce
	{
		get
		{
			// Tank form uses _maxEngineForce and any other form uses maxTransformerEngineForce;
			// CalculateThrotleForce caps throttleForce with it.
			if (currentCarForm == CarFormEnum.Tank)
			{
				return _maxEngineForce;
			}
			return maxTransformerEngineForce;
		}
	}
	public float TorqueForce
	{
		get { return torqueForce; }
		set { torqueForce = value; }
	}
	public bool IsBangingWall
	{
		get { return _isBangingWall; }
		set { _isBangingWall = value; }
	}
	public bool IsDying
	{
		get { return _isDying; }
		set { _isDying = value; }
	}
	public bool IsDied
	{
		get { return _isDied; }
		set { _isDied = value; }
	}
	public bool NeedDirectAmmoCalculate
	{
		get { return _needDirectAmmoCalculate; }
		set { _needDirectAmmoCalculate = value; }
	}
	public Car HomingTarget
	{
		get { return homingTarget; }
		set { homingTarget = value; }
	}
	public string DisplayDriverName
	{
		get
		{
			// Prefers the visible name label set by SetDisplayName, which starts with a space, and
			// falls back to carName when the label is missing, hidden or empty.
			if (displayNameTextMesh != null && displayNameTextMesh.gameObject.activeSelf
				&& !string.IsNullOrEmpty(displayNameTextMesh.text))
			{
				return displayNameTextMesh.text;
			}
			return carName;
		}
	}

	/// <summary>
	/// The owning view writes position, forward, scale and speed in that order, and peers read them
	/// back in the same order. Each received sample records how long after the previous one it
	/// arrived, which becomes the time to replay it.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			lastSendTimestamp = info.timestamp;
			stream.SendNext(carRigidbody.position);
			stream.SendNext(carTransform.forward);
			stream.SendNext(carTransform.localScale);
			stream.SendNext(carRigidbody.velocity.magnitude);
		}
		else
		{
			// The first sample has no predecessor, so it is given 0.1 seconds.
			if (lastNetworkTimestamp == 0d)
			{
				timeSinceLastSerialize = 0.1f;
			}
			else
			{
				timeSinceLastSerialize = (float)(info.timestamp - lastNetworkTimestamp);
			}
			lastNetworkTimestamp = info.timestamp;
			NetworkCarTransform receivedTransform = new NetworkCarTransform();
			receivedTransform.position = (Vector3)stream.ReceiveNext();
			receivedTransform.forward = (Vector3)stream.ReceiveNext();
			receivedTransform.scale = (Vector3)stream.ReceiveNext();
			receivedTransform.velocity = (float)stream.ReceiveNext();
			receivedTransform.timeStamp = info.timestamp;
			receivedTransform.duration = timeSinceLastSerialize;
			networkCarTargetPositions.Add(receivedTransform);
			// Replay waits until two samples are buffered, so a queued target sits behind the
			// first one when replay begins.
			if (networkCarTargetPositions.Count >= 2 && !shouldStartUpdateNetworkPos)
			{
				shouldStartUpdateNetworkPos = true;
				UpdateNetworkTargetTransform();
			}
		}
	}
	/// <summary>
	/// Pops the oldest queued sample as the new target and uses its duration as the time to reach
	/// it; callers must make sure the queue is not empty.
	/// </summary>
	void UpdateNetworkTargetTransform()
	{
		networkCurrentCarTransform = networkCarTargetPositions[0];
		timeToReachNetworkTransform = networkCurrentCarTransform.duration;
		networkPrevVelocity = networkCurrentVelocity;
		networkCurrentVelocity = networkCurrentCarTransform.velocity;
		clientProcessingTimestamp = networkCurrentCarTransform.timeStamp;
		networkCarTargetPositions.RemoveAt(0);
		ReduceDelayCheck();
	}
	/// <summary>
	/// Keeps replay latency near half a second. When queued durations sum to 0.5 s or more, the
	/// oldest samples are dropped until the excess is used up, keeping at least one, and the next
	/// is popped as target, which checks again. Example: queue 0.2, 0.2, 0.2 sums to 0.6, an excess
	/// of 0.1; one sample is dropped, the next becomes the target, and the remaining 0.2 passes.
	/// </summary>
	void ReduceDelayCheck()
	{
		float totalDuration = 0f;
		for (int i = 0; i < networkCarTargetPositions.Count; i++)
		{
			totalDuration += networkCarTargetPositions[i].duration;
		}
		if (totalDuration >= 0.5f)
		{
			float exceededDuration = totalDuration - 0.5f;
			while (exceededDuration > 0f && networkCarTargetPositions.Count > 1)
			{
				exceededDuration -= networkCarTargetPositions[0].duration;
				networkCarTargetPositions.RemoveAt(0);
			}
			UpdateNetworkTargetTransform();
		}
	}
	/// <summary>
	/// Caches components and fixed values, then runs SetCar before SetCarGadget; SetCar reads
	/// carModel, which is why a missing one is logged first.
	/// </summary>
	void Awake()
	{
		if (carModel == null)
		{
			Debug.LogError("Assign carmodel before run");
		}
		_networkView = GetComponent<PhotonView>();
		if (gunUnlitShader == null)
		{
			gunUnlitShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		}
		if (gunTransShader == null)
		{
			gunTransShader = Shader.Find("Mobile/Transparent/Vertex Color");
		}
		carTransform = transform;
		// The hammer squash range is derived once from the starting Y scale.
		firstCarScaleY = carTransform.localScale.y;
		hammeredCarScaleY = firstCarScaleY / 10f;
		carRigidbody = rigidbody;
		prevNetworkCarForward = carTransform.forward;
		SetCar();
		SetCarGadget();
		// Child object used as the position for acceleration clips in _PlayEngineSound and
		// IERestartEngine.
		carAccelSoundObj = new GameObject("CarAccelSoundObj");
		carAccelSoundObj.transform.parent = carTransform;
		carAccelSoundObj.transform.localPosition = Vector3.zero;
		if (centerOfMass != null)
		{
			// Moves the physics centre of mass to the marker's local position, which changes how
			// the car tips under the pressure forces.
			carRigidbody.centerOfMass = centerOfMass.localPosition;
		}
		if (turretTransform != null)
		{
			turretRotation = turretTransform.rotation;
		}
		// Missing inspector references are found by child name; DisplayName is looked up without a
		// null check, so that child must exist when displayNameTextMesh is unset.
		if (!carIcon)
		{
			carIcon = carTransform.FindChild("AvatarMinimap");
		}
		if (!shadowTransform)
		{
			shadowTransform = carTransform.FindChild("ShadowPlane");
		}
		if (displayNameTextMesh == null)
		{
			displayNameTextMesh = carTransform.FindChild("DisplayName").GetComponentInChildren<TextMesh>();
		}
		if (shadowTransform != null)
		{
			shadowRenderer = shadowTransform.GetComponentInChildren<Renderer>();
		}
		else
		{
			Debug.LogError("No shadow found for tank: " + carName);
		}
	}
	void Start()
	{
		_currentSpeed = 0f;
		// Caps spin at 2 radians per second, limiting how fast turning torque and collisions can
		// rotate the car.
		carRigidbody.SetMaxAngularVelocity(2f);
		if (TrackManager.checkPointTransforms != null)
		{
			// Every car starts at the first checkpoint in the track list.
			CurrentCheckPointTranform = TrackManager.checkPointTransforms[0].GetComponent<Checkpoint>();
		}
		numberOfImportantCheckpointRemain = TrackManager.ImportantCheckpointCount();
		// With no preassigned important checkpoint the first one is fetched; with one preassigned,
		// the important checkpoints before it count as already passed.
		if (nextImportantCheckPoint == null)
		{
			int nextImportantCheckPointIndex = 0;
			nextImportantCheckPoint = TrackManager.GetNextImportantCheckPoint(null, out nextImportantCheckPointIndex);
		}
		else
		{
			numberOfImportantCheckpointRemain -= TrackManager.GetImportantIndexCheckPoint(nextImportantCheckPoint);
		}
		if (GameManager.IsDebugMode)
		{
			StartEngine();
		}
		isSpeedUpHG = false;
		// The lock marker is created hidden and parented to the car; CheckLockEnemy moves and
		// shows it.
		lockSymbol = (GameObject)Instantiate(Resources.Load(Common.lockingSymbol), transform.position, transform.rotation);
		lockSymbol.transform.parent = transform;
		lockSymbol.renderer.enabled = false;
		IsDisconnected = false;
	}
	/// <summary>
	/// Car 5 with upgrade 3 or 4 borrows another car's skills and texture: upgrade 3 acts as car 1
	/// upgrade 0, and upgrade 4 as car 4 upgrade 4.
	/// </summary>
	void SetCar()
	{
		int baseCarNumber = carNumber;
		int baseCarUpgrade = carUpgrade;
		if (carNumber == 5)
		{
			if (carUpgrade == 3)
			{
				baseCarNumber = 1;
				baseCarUpgrade = 0;
			}
			if (carUpgrade == 4)
			{
				baseCarNumber = 4;
				baseCarUpgrade = 4;
			}
		}
		// Two skills are learned in order: index 0 serves tank form and index 1, numbered base +
		// 5, serves robot form (see CurrentSkill). A base car 2 learns skills 2 and 7.
		LearnSkill(baseCarNumber);
		LearnSkill(baseCarNumber + 5);
		// Offline on difficulty 0 the cap drops from 35 to 25; a first-time player gets 20
		// regardless.
		if (GameManager.Difficulty == 0 && !GameManager.IsMultiplay)
		{
			maxSpeed -= 10f;
		}
		if (PlayerData.IsPlayFirstTime())
		{
			maxSpeed = 20f;
		}
		if (!isFlyingType)
		{
			allWheels = new WheelCollider[4];
			allWheels[0] = rbWheelCollider;
			allWheels[1] = lbWheelCollider;
			allWheels[2] = rfWheelCollider;
			allWheels[3] = lfWheelCollider;
			allWheelLastPos = new Vector3[4];
		}
		// Sized for four wheels whatever the car type.
		skidMarkObjs = new GameObject[4];
		if (!isTransformer)
		{
			SetWheelPresentations();
		}
		else if (transformerTransform.animation == null)
		{
			transformerTransform.gameObject.AddComponent<Animation>();
		}
		// Trail renderers are taken from under each wheel collider and disabled; copies of them
		// become oil, nitro and skid trails, so cars without all four colliders get none.
		if (rbWheelCollider != null && lbWheelCollider != null && rfWheelCollider != null && lfWheelCollider != null)
		{
			trailRenderers = new TrailRenderer[4];
			trailRenderers[0] = rbWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
			trailRenderers[0].enabled = false;
			trailRenderers[1] = lbWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
			trailRenderers[1].enabled = false;
			trailRenderers[2] = rfWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
			trailRenderers[2].enabled = false;
			trailRenderers[3] = lfWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
			trailRenderers[3].enabled = false;
		}
		trailOilMaterials = Resources.Load("Materials/Black") as Material;
		skidMarkMaterial = Resources.Load("Materials/skid_mark") as Material;
		trailNitroMaterials = Resources.Load("Materials/vet_banh_nitro") as Material;
		// Textures are assigned per renderer instance except in debug or race test. The path uses
		// the base numbers padded to two digits, so base car 3 upgrade 1 loads
		// TankTextures/tank0301tex.
		if (!GameManager.IsDebugMode && !GameManager.IsInRaceTest)
		{
			if (carRenderers.Length == 0)
			{
				Debug.LogError("Null carRenderers " + carNumber + " " + carUpgrade);
			}
			for (int i = 0; i < carRenderers.Length; i++)
			{
				if (fullHPTexture == null)
				{
					fullHPTexture = Resources.Load(string.Format("TankTextures/tank{0:00}{1:00}tex",
						baseCarNumber, baseCarUpgrade)) as Texture;
				}
				carRenderers[i].material.mainTexture = fullHPTexture;
			}
			if (isTransformer)
			{
				for (int i = 0; i < carTransformRenderer.materials.Length; i++)
				{
					if (carTransformRenderer.material.mainTexture == null)
					{
						carTransformRenderer.materials[i].mainTexture = Resources.Load(string.Format("TankTextures/tank{0:00}{1:00}tex",
							baseCarNumber, baseCarUpgrade)) as Texture;
					}
				}
			}
		}
		// Auto-filling nitro goes to base cars 1/1, 3/1 and 3/3; reflection goes only to 1/1.
		if (baseCarNumber == 1 && baseCarUpgrade == 1
			|| baseCarNumber == 3 && (baseCarUpgrade == 1 || baseCarUpgrade == 3))
		{
			_hasAutoFillNitro = true;
		}
		if (baseCarNumber == 1 && baseCarUpgrade == 1)
		{
			_hasReflectAbility = true;
		}
		// Rest rotation of the model, stored before any spin from isSpeedUpHG in Update changes
		// it.
		initRotateCarModel = carModel.localRotation;
		transformerScript = GetComponentInChildren<BaseTransformer>();
		// A transformer child is linked back to this car and put into tank form at once, which
		// also clears any Transform ailment and the transform energy.
		if (transformerScript != null)
		{
			transformerScript.carScript = this;
			TransformToTank();
		}
		// Without a configured value, the sideways dodge impulse scales with the engine force of
		// the current form.
		if (evasionForce == 0f)
		{
			evasionForce = MaxEngineForce;
		}
	}
	/// <summary>
	/// Collects the renderers of all WheelPresentation children; CheckSkidMark runs only while the
	/// first of them is visible.
	/// </summary>
	public void SetWheelPresentations()
	{
		WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
		wheelRenderers = new Renderer[allWheelPres.Length];
		if (allWheelPres.Length == 0)
		{
			Debug.Log("Assign wheel presentation for car " + name);
		}
		for (int i = 0; i < wheelRenderers.Length; i++)
		{
			wheelRenderers[i] = allWheelPres[i].renderer;
		}
	}
	/// <summary>
	/// Picks the gadget's local offset and rotation from a key of carNumber * 100 + carUpgrade,
	/// then spawns the prefab named in Common.tankGadgetsPrefab; an empty path means the car has no
	/// gadget. Car 2 upgrade 1 gives key 201: half a unit down, turned 270 degrees about Y.
	/// Unlisted keys use half a unit down with no rotation.
	/// </summary>
	void SetCarGadget()
	{
		Vector3 gadgetPosition = Vector3.zero;
		Vector3 gadgetRotation = Vector3.zero;
		switch (carNumber * 100 + carUpgrade)
		{
			case (1 * 100 + 1):
				gadgetPosition = 0.5f * Vector3.down;
				break;
			case (1 * 100 + 3):
				gadgetPosition = new Vector3(0f, -0.21f, 0.9f);
				gadgetRotation = new Vector3(-77.97275f, 0f, 30f);
				break;
			case (2 * 100 + 1):
				gadgetPosition = 0.5f * Vector3.down;
				gadgetRotation = new Vector3(0f, 270f, 0f);
				break;
			case (2 * 100 + 2):
				gadgetPosition = 0.5f * Vector3.down;
				gadgetRotation = new Vector3(0f, 180f, 0f);
				break;
			case (2 * 100 + 3):
				gadgetPosition = 0.5f * Vector3.down;
				break;
			case (2 * 100 + 4):
				gadgetPosition = Vector3.zero;
				break;
			case (3 * 100 + 1):
				gadgetPosition = new Vector3(0f, -0.5f, -0.2f);
				break;
			case (4 * 100 + 1):
				gadgetPosition = 0.5f * Vector3.down;
				gadgetRotation = new Vector3(0f, 180f, 0f);
				break;
			case (4 * 100 + 3):
				gadgetPosition = Vector3.zero;
				break;
			case (5 * 100 + 2):
				gadgetPosition = Vector3.zero;
				gadgetRotation = new Vector3(0f, 0f, 0f);
				break;
			default:
				gadgetPosition = 0.5f * Vector3.down;
				break;
		}
		string gadgetPrefabPath = Common.tankGadgetsPrefab[carNumber][carUpgrade];
		if (!string.IsNullOrEmpty(gadgetPrefabPath))
		{
			// Spawned at the world offset first, then placed at the same offset in local space
			// once parented, so the offset follows the car's rotation.
			GameObject gadgetObj = (GameObject)Instantiate(Resources.Load(gadgetPrefabPath), carTransform.position + gadgetPosition, Quaternion.identity);
			TankGadgetBase gadget = gadgetObj.GetComponent<TankGadgetBase>();
			// The gadget receives this car before it is parented and added to allTankGadgets,
			// which Update and the hit callbacks iterate.
			gadget.OnSetGadget(this);
			gadgetObj.transform.parent = carTransform;
			gadgetObj.transform.localRotation = Quaternion.Euler(gadgetRotation);
			gadgetObj.transform.localPosition = gadgetPosition;
			allTankGadgets.Add(gadget);
		}
	}
	/// <summary>
	/// The local car uses the stored upgraded max HP. Every other car gets base HP scaled by the
	/// saved win/lose difference as a percentage: with base 200 and a difference of 15, others get
	/// 200 * 115 / 100 = 230, and with -20 they get 160.
	/// </summary>
	void SetCarHealth()
	{
		if (IsMine())
		{
			MaxHealth = GameManager.UserTankStats[carNumber, carUpgrade].currentMaxHP;
		}
		else
		{
			int winLoseDiff = PlayerData.LoadWinLoseDiff();
			MaxHealth = GameManager.UserTankStats[carNumber, carUpgrade].baseMaxHP;
			MaxHealth = MaxHealth * (100 + winLoseDiff) / 100f;
		}
		if (ownerSide == 0 && PlayerData.IsPlayFirstTime() && !GameManager.IsMultiplay)
		{
			canGetBelow10PercentHP = false;
		}
		// Health starts full; since RPCSetOwnerSide calls this, setting the side again refills
		// health.
		CurrentHealth = MaxHealth;
	}
	/// <summary>
	/// When connected, the side is sent to everyone with buffering so players who join later also
	/// receive it; offline it is applied directly.
	/// </summary>
	public void SetOwnerSide(int side)
	{
		if (PhotonNetwork.connected)
		{
			_networkView.RPC("RPCSetOwnerSide", PhotonTargets.AllBuffered, side);
		}
		else
		{
			RPCSetOwnerSide(side);
		}
	}
	/// <summary>
	/// Sets side and network number together, then health, player-car registration, minimap icon
	/// and controller. The local side gets PlayerController, reused if present. Connected remote
	/// views get a new Controller and are registered as network cars. Offline, other sides keep
	/// their existing carController.
	/// </summary>
	[RPC]
	void RPCSetOwnerSide(int side)
	{
		ownerSide = side;
		networkNumber = side;
		SetCarHealth();
		if (networkNumber == GameManager.NetworkNumber)
		{
			if (PhotonNetwork.connected)
			{
				if (_networkView.isMine)
				{
					GameModel.PlayerCar = this;
				}
			}
			else
			{
				GameModel.PlayerCar = this;
			}
			carIcon.renderer.material.mainTexture = (Texture)Resources.Load("Textures/icons/tanks/point_1");
		}
		else
		{
			carIcon.renderer.material.mainTexture = (Texture)Resources.Load("Textures/icons/tanks/point_2");
		}
		if (networkNumber != GameManager.NetworkNumber)
		{
			if (PhotonNetwork.connected)
			{
				if (!_networkView.isMine)
				{
					carController = gameObject.AddComponent<Controller>();
					GameModel.AddNetworkCar(this);
				}
				else
				{
					carController = gameObject.GetComponent<Controller>();
				}
			}
			carController.ownerSide = side;
		}
		else
		{
			carController = gameObject.GetComponentInChildren<PlayerController>();
			if (carController == null)
			{
				carController = gameObject.AddComponent<PlayerController>();
			}
			carController.ownerSide = side;
		}
	}
	/// <summary>
	/// Per-frame upkeep. Skill timers, nitro and transform timers always run. Once the game has
	/// started it also handles ailments, mana, stuck and fall resets, gun and nitro timers, gadgets
	/// and the incoming-ammo display. Shadow, hammer squash, turret reverting and respawn run
	/// regardless of game start. A disconnected car skips all of it.
	/// </summary>
	void Update()
	{
		float deltaTime = Time.deltaTime;
		if (IsDisconnected)
		{
			return;
		}
		timeSinceLastBattle += deltaTime;
		CurrentSkill._Update(deltaTime);
		// From version 203, a clone record is made once for a network player; LateUpdate then
		// keeps it synced.
		if (isNetworkPlayer && GameManager.CurrentVersion >= 203 && cloneCar == null)
		{
			GameModel.CopyTank(this);
		}
		// Spins the model around the car's forward axis at 360 degrees per second.
		if (isSpeedUpHG)
		{
			carModel.RotateAround(carTransform.position, carTransform.forward, 360f * deltaTime);
		}
		if (timeNitroExist > 0f)
		{
			timeNitroExist -= deltaTime;
		}
		else
		{
			timeNitroExist = 0f;
		}
		if (isTransforming)
		{
			transformFinishCountdown -= deltaTime;
			if (transformFinishCountdown <= 0f)
			{
				isTransforming = false;
				StartCoroutine(EnableStaticModel());
			}
		}
		if (GameModel.IsGameStarted || GameManager.IsInRaceTest)
		{
			if (!isNetworkPlayer)
			{
				CheckLockEnemy();
			}
			if (ailmentList.Count > 0)
			{
				for (int i = 0; i < ailmentList.Count; i++)
				{
					ailmentList[i].Update(Time.deltaTime);
				}
			}
			RegenerateMana(Time.deltaTime);
			// Transform energy and robot duration run only on cars simulated here, not on network
			// players. A tank gains energy each frame; a robot counts down from
			// maxTransformDuration and returns to tank form at zero.
			if (!isNetworkPlayer)
			{
				if (currentTransformEnergy < maxTransformEnergy && currentCarForm == CarFormEnum.Tank)
				{
					RegenerateTransformEnergy(Time.deltaTime);
				}
				if (currentCarForm == CarFormEnum.Robot)
				{
					currentTransformDuration -= Time.deltaTime;
					if (currentTransformDuration <= 0f)
					{
						TransformToTank();
					}
				}
			}
			// After Die the car burns for burnOutCountdown seconds; then race mode leaves a corpse
			// and other modes park it for a respawn.
			if (IsDying && burnOutCountdown > 0f)
			{
				burnOutCountdown -= deltaTime;
				if (burnOutCountdown <= 0f)
				{
					if (GameModel.CurrentGameMode == GAME_MODE.RACE)
					{
						LeaveCorpse();
					}
					else
					{
						WaitToRespawn();
					}
				}
			}
			if (isTestingTrail && !isTrailing)
			{
				isTrailing = true;
				EnableSkidMark(2);
				EnableSkidMark(3);
			}
			// The local car's flat XZ travel since last frame feeds the total distance and its
			// achievements; y is dropped so jumps add nothing.
			if (IsMine() && !isFinished && !InGameTutorialManager.IsTutorial())
			{
				tempPositionOfCar = new Vector3(gameObject.transform.position.x, 0f, gameObject.transform.position.z);
				float travelledDistance = GetDistanceCurrentAndPrev(tempPositionOfCar);
				GameManager.DistanceCoverIndex += travelledDistance;
				GameModel.OnPlayerTravelled(travelledDistance);
				oldPositionOfCar = tempPositionOfCar;
				CheckAchievementTotalMeter(GameManager.DistanceCoverIndex);
			}
			if (!isNetworkPlayer)
			{
				// Stuck check for cars simulated here: below 1 unit per second (sqrMagnitude under
				// 1), with none of the listed reasons for being slow, for more than 2 seconds,
				// resets to the current checkpoint.
				if (carRigidbody.velocity.sqrMagnitude < 1f && CurrentCheckPointTranform && !IsLostControl()
					&& !IsHammered() && !isBeingSucked && !isCrossingSwamp && GameModel.IsGameStarted
					&& !isTestingTorque && !IsBrake && !IsFinished && !IsDied && !IsDying)
				{
					TIMERESETCAR += Time.deltaTime;
					if (TIMERESETCAR > 2f)
					{
						ResetCar(0f);
					}
				}
				else
				{
					TIMERESETCAR = 0f;
				}
			}
			// Falling below y -20 resets a living car; WaitToRespawn parks cars at y -100 but
			// marks them IsDied first, so this skips them.
			if (carTransform.position.y < -20f && !IsDied && !IsDying)
			{
				ResetCar(0f);
			}
			// Gun time runs out 15 seconds after arming; a plain gun is retracted, while a gadget
			// gun (isFireGun) is handed back to the gadgets.
			if (haveGun && timeGun > 0f)
			{
				timeGun -= deltaTime;
				if (timeGun < 0f)
				{
					if (!isFireGun)
					{
						EndGunShot();
					}
					else
					{
						foreach (TankGadgetBase gadget in allTankGadgets)
						{
							gadget.OnActivated(TankGadgetBase.GadgetType.UpgradeGun, null);
						}
					}
				}
			}
			// Once the auto-fill countdown passes zero, nitroNo stays at 1 until LaunchNitro
			// spends it and restarts the countdown.
			if (HasAutoFillNitro)
			{
				nitroFullCountdown -= deltaTime;
				if (NitroFullCountdown <= 0f)
				{
					nitroNo = 1;
				}
			}
			if (!isNetworkPlayer)
			{
				UpdateAINitro(deltaTime);
			}
			if (_hasReflectAbility)
			{
				timeSinceLastReflection += deltaTime;
			}
			foreach (TankGadgetBase gadget in allTankGadgets)
			{
				gadget.OnUpdate(deltaTime);
			}
			// Subtracting the interval instead of zeroing keeps the leftover, so the refresh
			// averages one per second.
			timeSinceLastUpdateAmmunitionList += deltaTime;
			if (timeSinceLastUpdateAmmunitionList > ammunitionListUpdateInterval)
			{
				timeSinceLastUpdateAmmunitionList -= ammunitionListUpdateInterval;
				CheckUpdateDisplayComingAmmunition();
			}
		}
		// The shadow and the timers below update even before the game starts.
		UpdateShadowPlane();
		if (isHammered)
		{
			timeSinceStartHammered += Time.deltaTime;
			// With hammeredSpeed 4 the squash takes a quarter second: at 0.125 s the lerp factor
			// is 0.5, halfway from the starting Y scale to a tenth of it.
			if (timeSinceStartHammered <= 1f / hammeredSpeed)
			{
				HammeringDown(timeSinceStartHammered * hammeredSpeed);
			}
		}
		if (isRevertingTurret)
		{
			Reverting(deltaTime);
		}
		if (respawnCountdown > 0f)
		{
			respawnCountdown -= deltaTime;
			if (respawnCountdown <= 0f)
			{
				Respawn();
			}
		}
	}
	/// <summary>
	/// Copies position, forward and health into the clone record after all Update calls.
	/// </summary>
	void LateUpdate()
	{
		if (cloneCar != null)
		{
			SyncCarStatus();
		}
	}
	/// <summary>
	/// Replays the current segment. Velocity is aimed at the target sample, with speed lerped from
	/// the previous to the current sample speed, while forward and scale lerp by the fraction of
	/// the segment passed. When the segment is used up and more samples are queued, the next target
	/// is popped and the overshoot is carried into it.
	/// </summary>
	void NetworkChangePos(float passedTime)
	{
		float remainingTime = 0f;
		if (timeToReachNetworkTransform > 0f)
		{
			// The lerp factor is the part of the segment already passed: duration 0.1 with 0.04
			// left gives 0.6, so speed is 60 percent of the way from the previous to the current
			// sample speed.
			float currentVelocity = Mathf.Lerp(networkPrevVelocity, networkCurrentVelocity,
				(networkCurrentCarTransform.duration - timeToReachNetworkTransform) / networkCurrentCarTransform.duration);
			Vector3 toTarget = networkCurrentCarTransform.position - carRigidbody.position;
			if (AllowNetworkChangePos() && toTarget != Vector3.zero)
			{
				carRigidbody.velocity = toTarget.normalized * currentVelocity;
			}
			timeToReachNetworkTransform -= passedTime;
			float passedDuration = networkCurrentCarTransform.duration - Mathf.Max(0f, timeToReachNetworkTransform);
			if (AllowNetworkChangePos())
			{
				carTransform.forward = Vector3.Lerp(prevNetworkCarForward, networkCurrentCarTransform.forward,
					passedDuration / networkCurrentCarTransform.duration);
				carTransform.localScale = Vector3.Lerp(prevNetworkCarScale, networkCurrentCarTransform.scale,
					passedDuration / networkCurrentCarTransform.duration);
			}
		}
		// Example: 0.01 s left and a 0.02 s step leaves -0.01, so 0.01 s is replayed against the
		// next target.
		if (timeToReachNetworkTransform <= 0f && networkCarTargetPositions.Count > 0)
		{
			remainingTime = -timeToReachNetworkTransform;
			// The pose at the boundary, or the received pose after a hard update, becomes the
			// start of the next segment's lerps.
			prevNetworkCarForward = carTransform.forward;
			prevNetworkCarScale = carTransform.localScale;
			if (ShouldDoNetworkHardUpdate())
			{
				carTransform.position = networkCurrentCarTransform.position;
				carTransform.forward = networkCurrentCarTransform.forward;
				carTransform.localScale = networkCurrentCarTransform.scale;
			}
			UpdateNetworkTargetTransform();
			// Leftover time is carried into the next segment only for side 0.
			if (remainingTime > 0f && ownerSide == 0)
			{
				NetworkChangePos(remainingTime);
			}
		}
	}
	/// <summary>
	/// Snaps straight to the sample when replay is allowed and the car is reconnecting, more than
	/// 40 units from the target (1600 = 40 squared), more than 100 units from the camera, or has
	/// its first renderer off screen.
	/// </summary>
	bool ShouldDoNetworkHardUpdate()
	{
		if (!AllowNetworkChangePos())
		{
			return false;
		}
		if (NetworkControllerManager.IsReconnectingIn)
		{
			return true;
		}
		if ((carTransform.position - networkCurrentCarTransform.position).sqrMagnitude > 1600f)
		{
			return true;
		}
		if ((carTransform.position - CameraControl.ParentCamera.position).sqrMagnitude > 10000f || !carRenderers[0].isVisible)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Stunned cars, or ones whose network control was switched off when a stun was added, ignore
	/// replay and keep their own physics.
	/// </summary>
	bool AllowNetworkChangePos()
	{
		return !IsStunned() && DoesNetworkControlAllowed;
	}
	void FixedUpdate()
	{
		float fixedDeltaTime = Time.fixedDeltaTime;
		if (IsDisconnected)
		{
			return;
		}
		if (PhotonNetwork.room != null && !_networkView.isMine && shouldStartUpdateNetworkPos)
		{
			// Remote copies in a room advance replay by elapsed Photon time rather than the fixed
			// step; the first call only stores the time.
			double photonTimePassed = PhotonNetwork.time - lastFramePhotonTime;
			clientProcessingTimestamp += photonTimePassed;
			if (lastFramePhotonTime != 0d)
			{
				lastFramePhotonTime = PhotonNetwork.time;
				NetworkChangePos((float)photonTimePassed);
			}
			else
			{
				lastFramePhotonTime = PhotonNetwork.time;
			}
		}
		// Throttle is built while alive with a back wheel grounded or when flying, or at any time
		// with a speed boost. Only the owning view or an offline car builds it, and braking skips
		// applying it but not building it.
		if ((isFlyingType || lbWheelCollider.isGrounded || rbWheelCollider.isGrounded) && (!IsDying && !IsDied)
			|| HasSpeedBoost())
		{
			if (!isTestingTorque)
			{
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					CalculateThrotleForce();
					if (!IsBrake)
					{
						ApplyThrotleForce();
					}
				}
			}
		}
		// A Brake call sets brakeForce for its duration; afterwards brakeForce returns to zero.
		if (brakeCountdown > 0f)
		{
			brakeCountdown -= fixedDeltaTime;
		}
		if (brakeCountdown <= 0f)
		{
			brakeForce = 0f;
		}
		// Braking ends by itself 0.3 seconds after IsBrake was last set true.
		if (ReleaseBrakeCountdown > 0f)
		{
			ReleaseBrakeCountdown -= fixedDeltaTime;
			if (ReleaseBrakeCountdown <= 0f)
			{
				IsBrake = false;
			}
		}
		if (!IsDying && !IsDied)
		{
			if (_networkView.isMine || !PhotonNetwork.connected)
			{
				// Turning applies only when CanTurn, and ApplyTorqueForce clears torqueForce, so
				// turn input must be given again every step.
				if (CanTurn())
				{
					ApplyTorqueForce(fixedDeltaTime);
				}
			}
		}
		if (!IsDied)
		{
			if (PhotonNetwork.room == null || _networkView.isMine)
			{
				if (!isFlyingType)
				{
					// When both wheels on one side lose ground while the other side stays down,
					// extra downward force on the lifted side pulls it back.
					if (!lfWheelCollider.isGrounded && !lbWheelCollider.isGrounded
						&& rfWheelCollider.isGrounded && rbWheelCollider.isGrounded)
					{
						AddLeftPressureForce();
					}
					if (!rfWheelCollider.isGrounded && !rbWheelCollider.isGrounded
						&& lfWheelCollider.isGrounded && lbWheelCollider.isGrounded)
					{
						AddRightPressureForce();
					}
				}
				if (!carRigidbody.isKinematic)
				{
					// Landing sound: the car was fully airborne last step, is not now, and was
					// falling faster than 2 units per second; lastVerticalSpeed still holds last
					// step's value here. Within 10 units of the player the volume is that speed
					// over 5, so landing at 10 plays at 2.
					if (!GameManager.IsInRaceTest && lastFlying && !IsCarFlying() && lastVerticalSpeed < -2f
						&& GameModel.PlayerCar != null)
					{
						if ((carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100f)
						{
							SoundManager.PlayClipEnum(SoundClipEnum.bounce_car, 0f, carTransform, lastVerticalSpeed / -5f);
						}
					}
					lastFlying = IsCarFlying();
					lastGrounded = IsCarGrounded();
					// Fully grounded cars, and flying types that are not rising, get speed-based
					// downforce; wheeled cars not fully grounded get extra gravity.
					if (lastGrounded || isFlyingType && !isHeliFlyingUp)
					{
						AddDownPressureForce();
					}
					else if (!isFlyingType)
					{
						AddExtraGravity();
					}
				}
			}
		}
		CurrentSpeed = carRigidbody.velocity.magnitude;
		lastVerticalSpeed = carRigidbody.velocity.y;
		_horizontalSpeed = (carRigidbody.velocity - Vector3.up * lastVerticalSpeed).magnitude;
		// A dying car becomes dead once its speed is under 1, its spin is low and all four wheels
		// touch; the owner's body then becomes kinematic.
		if (IsDying && CurrentSpeed < 1f)
		{
			if (carRigidbody.angularVelocity.sqrMagnitude < 1f && IsCarGrounded())
			{
				IsDied = true;
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.isKinematic = true;
				}
			}
		}
		// Sucking holes swallow the car below 2 units per second, swamps below 0.5.
		if (isBeingSucked)
		{
			CheckShrinkDown(2f);
		}
		if (isCrossingSwamp)
		{
			CheckShrinkDown(0.5f);
		}
		// Skid marks are checked only for the back wheels, indices 0 and 1, and only while the
		// engine is on and the first wheel renderer is visible.
		if (isEngineStarted && wheelRenderers != null && wheelRenderers.Length > 0 && wheelRenderers[0].isVisible)
		{
			CheckSkidMark(0);
			CheckSkidMark(1);
		}
		if (disableDustCountdown > 0f)
		{
			disableDustCountdown -= fixedDeltaTime;
			// Reads as (timer expired and dust showing) or not fully grounded, so while the
			// countdown is positive, leaving the ground drops the dust at once.
			if (disableDustCountdown <= 0f && IsDustTrailEnabled() || !lastGrounded)
			{
				DisableDustTrail();
			}
		}
		// IsBangingWall stays true while the public countdown, set from outside, is positive.
		stopBangingWallCountdown -= fixedDeltaTime;
		if (stopBangingWallCountdown > 0f)
		{
			IsBangingWall = true;
		}
		else
		{
			IsBangingWall = false;
		}
		// Rising helicopters move by MovePosition without gravity; gravity comes back when descent
		// begins.
		if (isHeliFlyingUp)
		{
			if (carRigidbody.useGravity)
			{
				carRigidbody.useGravity = false;
			}
			HeliFlyingUp(fixedDeltaTime);
		}
		else if (isHeliFlyingDown && !carRigidbody.useGravity)
		{
			carRigidbody.useGravity = true;
		}
		// The slower checks run only during a match.
		if (GameModel.IsGameStarted && !GameModel.HadEndMatch)
		{
			timeSinceLastLongFixedUpdate += fixedDeltaTime;
			if (timeSinceLastLongFixedUpdate >= longFixedUpdateInterval)
			{
				timeSinceLastLongFixedUpdate -= longFixedUpdateInterval;
				LongFixedUpdate();
			}
		}
	}
	/// <summary>
	/// Every tenth call, about once a second, runs SuperLongUpdate for cars still racing.
	/// </summary>
	void LongFixedUpdate()
	{
		superLongUpdateCountdown--;
		if (superLongUpdateCountdown == 0)
		{
			superLongUpdateCountdown = 10;
			if (!IsFinished && !IsDied)
			{
				SuperLongUpdate();
			}
		}
	}
	void SuperLongUpdate()
	{
		if (GamePresentation.WasCompleteCount)
		{
			CheckToggleMachineGun();
		}
	}
	/// <summary>
	/// Adds 10 units per second squared downward, since the force is scaled by mass.
	/// </summary>
	void AddExtraGravity()
	{
		carRigidbody.AddForce(Vector3.down * 10f * carRigidbody.mass);
	}
	/// <summary>
	/// Downforce grows with horizontal speed squared: 5 * (v² + 1) * 9.8 * fixedDeltaTime. At 20
	/// units per second and a 0.02 s step that is about 393 per wheel, applied at each of the four
	/// wheels, or once at the centre for flying types. Car 1 gets five times as much except in
	/// scene 9.
	/// </summary>
	void AddDownPressureForce()
	{
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0f, carRigidbody.velocity.z);
		Vector3 pressureForce = Vector3.down * 5f * (horizontalVelocity.sqrMagnitude + 1f) * 9.8f * Time.fixedDeltaTime;
		if (carNumber == 1 && GameManager.CurrentSceneIndex != 9)
		{
			pressureForce *= 5f;
		}
		if (isFlyingType)
		{
			carRigidbody.AddForce(pressureForce);
		}
		else
		{
			carRigidbody.AddForceAtPosition(pressureForce, lfWheelCollider.transform.position);
			carRigidbody.AddForceAtPosition(pressureForce, rfWheelCollider.transform.position);
			carRigidbody.AddForceAtPosition(pressureForce, lbWheelCollider.transform.position);
			carRigidbody.AddForceAtPosition(pressureForce, rbWheelCollider.transform.position);
		}
	}
	/// <summary>
	/// Pushes the lifted left side down at its two wheels with 50 * (v² + 5) * 9.8 *
	/// fixedDeltaTime, times 5 times the back-left wheel's distance from the car origin. At 10
	/// units per second, a 0.02 s step and 1.5 units, that is 1029 * 7.5, about 7700 per wheel.
	/// </summary>
	void AddLeftPressureForce()
	{
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0f, carRigidbody.velocity.z);
		Vector3 pressureForce = Vector3.down * 50f * (horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		pressureForce *= 5f * (lbWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(pressureForce, lfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(pressureForce, lbWheelCollider.transform.position);
	}
	/// <summary>
	/// Mirror of AddLeftPressureForce for the right side, scaled by the back-right wheel's
	/// distance.
	/// </summary>
	void AddRightPressureForce()
	{
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0f, carRigidbody.velocity.z);
		Vector3 pressureForce = Vector3.down * 50f * (horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		pressureForce *= 5f * (rbWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(pressureForce, rfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(pressureForce, rbWheelCollider.transform.position);
	}
	/// <summary>
	/// Raises the body by heliFlyingSpeed units per second, 100 by default.
	/// </summary>
	void HeliFlyingUp(float deltaTime)
	{
		carRigidbody.MovePosition(carRigidbody.position + heliFlyingSpeed * Vector3.up * deltaTime);
	}
	void HeliFlyingDown(float deltaTime)
	{
		carRigidbody.MovePosition(carRigidbody.position + heliFlyingSpeed * Vector3.down * deltaTime);
	}
	/// <summary>
	/// Uses the wheel's velocity in the car's frame, whose x part is the sideways slip. Marks and
	/// dust are decided only while the wheel touches ground, so an airborne wheel keeps whatever
	/// mark it had.
	/// </summary>
	void CheckSkidMark(int wheelIndex)
	{
		Vector3 wheelVelocity = carRigidbody.GetPointVelocity(allWheels[wheelIndex].transform.position);
		Vector3 localWheelVelocity = carTransform.InverseTransformDirection(wheelVelocity);
		if (allWheels[wheelIndex].isGrounded)
		{
			if (Mathf.Abs(localWheelVelocity.x) > xSkidMarkVelocity)
			{
				if (skidMarkObjs[wheelIndex] == null)
				{
					EnableSkidMark(wheelIndex);
				}
				if (Mathf.Abs(localWheelVelocity.x) > xDustTrailVelocity && !IsDustTrailEnabled())
				{
					if (Vector3.Distance(carTransform.position, GameModel.PlayerCar.carTransform.position) < 10f)
					{
						SoundManager.PlayClipEnum(SoundClipEnum.carSkidAndStop, 0f, carTransform);
					}
					// Dust is placed midway between the two back trail renderers and lasts 2
					// seconds unless FixedUpdate drops it sooner.
					EnableDustTrail((trailRenderers[0].transform.position + trailRenderers[1].transform.position) / 2f, 2f);
				}
			}
			else if (skidMarkObjs[wheelIndex] != null)
			{
				DisableSkidMark(wheelIndex);
			}
		}
	}
	/// <summary>
	/// True only with all four wheels down; flying types return false here, so they get downforce
	/// through the isFlyingType check instead.
	/// </summary>
	public bool IsCarGrounded()
	{
		if (isFlyingType)
		{
			return false;
		}
		return lfWheelCollider.isGrounded && lbWheelCollider.isGrounded
			&& rfWheelCollider.isGrounded && rbWheelCollider.isGrounded;
	}
	/// <summary>
	/// True for flying types or when no wheel touches; with one to three wheels down the car is
	/// neither flying nor grounded.
	/// </summary>
	bool IsCarFlying()
	{
		return isFlyingType || !lfWheelCollider.isGrounded && !lbWheelCollider.isGrounded
			&& !rfWheelCollider.isGrounded && !rbWheelCollider.isGrounded;
	}
	public void TurnLeftMultiplay()
	{
		holdTurnLeftMultiplay = true;
	}
	public void TurnRightMultiplay()
	{
		holdTurnRightMultiplay = true;
	}
	public void ReleaseTurnLeftMultiplay()
	{
		holdTurnLeftMultiplay = false;
	}
	public void ReleaseTurnRightMultiplay()
	{
		holdTurnRightMultiplay = false;
	}
	/// <summary>
	/// Adds negative yaw torque for this fixed step, which ApplyTorqueForce uses and clears.
	/// Switching from right to left first zeroes angular velocity for a sharp change. The editor,
	/// other input types and non-zero sides use the flat button value; tilt control on side 0
	/// scales by 1 + accelAccel * accelerationValue, so 0.5 tilt gives 1.6 times the base.
	/// </summary>
	public void TurnLeft(float accelerationValue)
	{
		if (!isLastTurnedLeft && !carRigidbody.isKinematic)
		{
			carRigidbody.angularVelocity = Vector3.zero;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || InputManager.ControlType != 1 || ownerSide != 0)
		{
			torqueForce -= Common.turnValueButton[0] + ExtraThrottleForce;
			// While IsBangingWall is set, the second table value is added on top of the normal
			// turn.
			if (IsBangingWall)
			{
				torqueForce -= Common.turnValueButton[1];
			}
		}
		else
		{
			torqueForce -= Common.turnValueAccelation[0] * (1f + accelAccel * accelerationValue) + ExtraThrottleForce;
			if (IsBangingWall)
			{
				torqueForce -= Common.turnValueAccelation[1] + ExtraThrottleForce;
			}
		}
		isLastTurnedLeft = true;
	}
	/// <summary>
	/// Mirror of TurnLeft with positive torque.
	/// </summary>
	public void TurnRight(float accelerationValue)
	{
		if (isLastTurnedLeft && !carRigidbody.isKinematic)
		{
			carRigidbody.angularVelocity = Vector3.zero;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || InputManager.ControlType != 1 || ownerSide != 0)
		{
			torqueForce += Common.turnValueButton[0] + ExtraThrottleForce;
			if (IsBangingWall)
			{
				torqueForce += Common.turnValueButton[1];
			}
		}
		else
		{
			torqueForce += Common.turnValueAccelation[0] * (1f + accelAccel * accelerationValue) + ExtraThrottleForce;
			if (IsBangingWall)
			{
				torqueForce += Common.turnValueAccelation[1] + ExtraThrottleForce;
			}
		}
		isLastTurnedLeft = false;
	}
	/// <summary>
	/// brakeForce is a percentage of the current throttle, subtracted by CalculateThrotleForce each
	/// step for duration seconds: throttle 200000 at power 50 takes 100000 off per step.
	/// </summary>
	public void Brake(float duration, float brakePower)
	{
		brakeCountdown = duration;
		brakeForce = throttleForce * brakePower / 100f;
	}
	/// <summary>
	/// Switches CalculateThrotleForce to its reverse branch until MoveForward is called.
	/// </summary>
	public void MoveBack()
	{
		isMovingBack = true;
	}
	public void MoveForward()
	{
		isMovingBack = false;
	}

	/// <summary>
	/// Dispatches on the trigger's tag. Effects that move or reset the car run only offline or on
	/// the owning view, and some only on the master client, so one peer decides them; sounds and
	/// splashes run on every copy.
	/// </summary>
	void OnTriggerEnter(Collider hit)
	{
		switch(hit.tag)
		{
			case "WayPoint":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && _networkView.isMine))
				{
					carController._OnTriggerEnter(hit);
				}
				break;
			case "CheckPoint":
				OnCheckPointEnter(hit);
				break;
			case "ResetGrid":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && _networkView.isMine))
				{
					ResetCar(1f);
				}
				break;
			case "ModifierBox":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && _networkView.isMine))
				{
					ModifierCollision(hit);
				}
				break;
			case "Heal":
				// Heal pads restore 20 HP on every copy.
				hit.transform.GetComponent<HealPoint>().OnActive(this);
				Heal(20);
				break;
			case "RocketTrap":
				this.HaveTargeted = false;
				break;
			case "ModifierBoxDetector":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && _networkView.isMine))
				{
					carController.OnGoingNearModifierBox(hit.transform.parent.position);
				}
				break;
			case "WaterSurface":
				SoundManager.PlayClipEnum(SoundClipEnum.drop_water, 0f, carTransform);
				EffectManager.ShowEffect(GraphicalEffect.SplashDropWater, new Vector3(
					carTransform.position.x,
					hit.transform.position.y,
					carTransform.position.z) + Vector3.up * 0.1f,
					2f);
				break;
			case "SandSplash":
				sandSplashObj = EffectManager.ShowEffect(GraphicalEffect.SandSplash,
					new Vector3(carTransform.position.x, hit.transform.position.y, carTransform.position.z),
					9999f);
				// The splash follows the car; the owner's splash sits 0.2 above the surface and
				// others sit 0.2 below it.
				var script = sandSplashObj.GetComponent<SandSplash>();
				script.followTransform = carTransform;
				if (IsMine())
				{
					script.height = hit.transform.position.y + 0.2f;
				}
				else
				{
					script.height = hit.transform.position.y - 0.2f;
				}
				break;
			// Dropping containers stun for 3 s and squash for 4 s, which also slows the car by 20
			// through HammerDown; the owning view reports it to other peers.
			case "DroppingContainer":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && IsMyNetwork()))
				{
					Ailment newAilment = new Ailment((int)AilmentEnum.Stun);
					newAilment.EffectDuration = 3f;
					AddAilment(newAilment);
					HammerDown(4f);
					if (carController.ownerSide == 0)
					{
						CameraControl.DisableFollowFunction(3f, true);
					}
					if (NetworkControllerManager.HaveConnected() && IsMyNetwork())
					{
						NetworkControllerManager.HammerContainerCar(_networkView.viewID);
					}
				}
				break;
			case "CantHandling":
				// Oil slick: a 1 second Handling ailment with power 15000; leaving the trigger
				// draws oil trails.
				Ailment slipAilment = new Ailment((int)AilmentEnum.Handling);
				slipAilment.EffectDuration = 1f;
				slipAilment.PowerParameters.Add(15000f);
				AddAilment(slipAilment);
				break;
			case "ManHole":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
				{
					ResetCar(1f);
				}
				break;
			case "Sucking":
				// Sucking and swamp zones double drag on the simulating copy and OnTriggerExit
				// halves it again, so enter and exit must pair.
				isBeingSucked = true;
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.drag *= 2f;
				}
				suckingObject = hit.transform;
				break;
			case "Swamp":
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.drag *= 2f;
				}
				isCrossingSwamp = true;
				break;
			case "Cyclone":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
				{
					carController.OnGoingNearCyclone(hit.transform.parent);
				}
				break;
			case "MoneyGroupEnter":
				hit.transform.parent.GetComponent<MoneyGroupDetector>().MoneyGroupEnterArea(carNumber);
				break;
			case "MoneyItem":
				if (!hit.gameObject.GetComponent<MoneyItem>().IsHitted)
				{
					MoneyItemCollision(hit);
				}
				break;
			case "RobotLeg":
				if (!NetworkControllerManager.HaveConnected()
				    || (NetworkControllerManager.HaveConnected() && IsMyNetwork()))
				{
					Ailment robotAilmnent = new Ailment((int)AilmentEnum.Stun);
					robotAilmnent.EffectDuration = 3f;
					AddAilment(robotAilmnent);
					HammerDown(4f);
					if (carController.ownerSide == 0)
					{
						CameraControl.DisableFollowFunction(3f, true);
					}
					if (NetworkControllerManager.HaveConnected() && IsMyNetwork())
					{
						NetworkControllerManager.HammerContainerCar(_networkView.viewID);
					}
				}
				break;
		}
	}
	Checkpoint _checkPointGreatestGain;
	/// <summary>
	/// Remembers the highest official checkpoint index reached, reset by index 0. Entering one more
	/// than 5 below that sets IsGoBack and plays the wrong-way voice once for the local side;
	/// anything else clears it. With best 12, entering 6 gives 7 &gt; 6, wrong way; entering 7
	/// gives 7 &gt; 7, false, so it clears.
	/// </summary>
	void CheckWrongWay(Checkpoint enteringCheckPoint)
	{
		if (_currentCheckPointTranform.OfficialIndex < enteringCheckPoint.OfficialIndex)
		{
			_checkPointGreatestGain = enteringCheckPoint;
		}
		else if (enteringCheckPoint.OfficialIndex == 0)
		{
			_checkPointGreatestGain = enteringCheckPoint;
		}

		if (!isSpeedUpHG && _checkPointGreatestGain.OfficialIndex - 5 > enteringCheckPoint.OfficialIndex && enteringCheckPoint.OfficialIndex != 0)
		{
			if (!IsGoBack)
			{
				IsGoBack = true;

				if (ownerSide == GameManager.NetworkNumber)
				{
					if (GamePresentation.voiceActorIndex == 0)
						SoundManager.PlayClipEnum(SoundClipEnum.Wrongway_T, 0.5f, carTransform);
					else
						SoundManager.PlayClipEnum(SoundClipEnum.Wrongway_P, 0.5f, carTransform);
				}
			}
		}
		else
		{
			IsGoBack = false;
		}
	}
	
	/// <summary>
	/// Counts important checkpoints, ignores re-entering the same non-shortcut index, and in race
	/// mode handles laps, wrong way and ranking before recording the new checkpoint.
	/// </summary>
	void OnCheckPointEnter(Collider hit)
	{
		int nextImportantCheckPointIndex = 0;
		// Only the expected important checkpoint counts; the next one is fetched and mirrored into
		// the clone record.
		if (hit.transform == nextImportantCheckPoint)
		{
			numberOfImportantCheckpointRemain--;
			nextImportantCheckPoint = TrackManager.GetNextImportantCheckPoint(nextImportantCheckPoint, out nextImportantCheckPointIndex);
			if (cloneCar != null)
			{
				cloneCar.nextImportantCheckPointIndex = nextImportantCheckPointIndex;
			}
		}
		Checkpoint enteringCheckPoint = hit.gameObject.GetComponent<Checkpoint>();
		if (enteringCheckPoint.OfficialIndex == _currentCheckPointTranform.OfficialIndex
			&& !enteringCheckPoint.isShortcutCheckPoint && !_currentCheckPointTranform.isShortcutCheckPoint)
		{
			return;
		}
		
		if (GameModel.CurrentGameMode == GAME_MODE.RACE)
		{
			isHackLap = false;
			// An end point must directly follow the current checkpoint; otherwise the crossing is
			// ignored and the current checkpoint stays as it was.
			if (enteringCheckPoint.isEndPoint
				&& enteringCheckPoint.OfficialIndex != _currentCheckPointTranform.OfficialIndex + 1)
			{
				isHackLap = true;
				return;
			}
			if (_currentCheckPointTranform && 
				(enteringCheckPoint.isEndPoint) && numberOfImportantCheckpointRemain <= 0)
			{
				// _lap starts at 1, so with LapNo 3 the crossing that makes it 3 shows the
				// final-lap note, and the one that makes it 4 finishes the race.
				if (enteringCheckPoint.OfficialIndex - _currentCheckPointTranform.OfficialIndex < 10 && !isHackLap)
				{
					_lap++;
					GameModel.OnReachedGoalLine(this);
					if (cloneCar != null)
					{
						cloneCar.lapNo = _lap;
					}
					if (carNumber == GameModel.PlayerCar.carNumber &&
						_lap == GameModel.LapNo && IsMine())
					{
						GamePresentation.staticScript.LaunchDrawNoteNotify(-1, false);
					}
					
					// All important checkpoints must be passed again for the next lap.
					numberOfImportantCheckpointRemain = TrackManager.ImportantCheckpointCount();
					if (_lap > GameModel.LapNo && !GameModel.ResultCar.Contains(this))
					{
						FinishMatch((int)GameModel.MatchTime);
					}
				}
				if (isHackLap)
				{
					isHackLap = false;
				}
			}

			if (!enteringCheckPoint.isShortcutCheckPoint)
			{
				CheckWrongWay(enteringCheckPoint);
			}

			_currentCheckPointTranform = enteringCheckPoint;
			
			// Ranks are recomputed offline, or by the master when connected, while the match runs.
			if (!NetworkControllerManager.HaveConnected() && GameModel.IsGameStarted && !GameModel.IsEndMatch()
				|| (NetworkControllerManager.HaveConnected() && GameModel.IsGameStarted && !GameModel.IsEndMatch()
				&& PhotonNetwork.isMasterClient))
			{
				GameModel.UpdateRankCars();
			}
		}
		else if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
		{
			_currentCheckPointTranform = enteringCheckPoint;
		}
	}
	/// <summary>
	/// Boxes count only within 2 units of the car's origin. A random box is resolved once by
	/// writing the chosen type into the box. Fake boxes launch their trap once; the last argument
	/// is false only for remote copies in a room.
	/// </summary>
	void ModifierCollision(Collider hit)
	{
		if (Vector3.Distance(carTransform.position, hit.gameObject.transform.position) > 2f)
		{
			return;
		}
		ModifierBox modBox = hit.gameObject.GetComponent<ModifierBox>();
		if (modBox.type == ModifierBoxType.random)
		{
			modBox.type = GetRandomModifierBox();
		}
		if (modBox.type == ModifierBoxType.fake)
		{
			if (IsMine())
			{
				SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, carTransform);
			}
			if (!modBox.isTraping)
			{
				if (PhotonNetwork.room != null && !_networkView.isMine)
				{
					modBox.LaunchTrap(carTransform, this, false);
				}
				else
				{
					modBox.LaunchTrap(carTransform, this, true);
				}
			}
			var effect = EffectManager.ShowEffect(GraphicalEffect.FakeBoxHit, carTransform.position + carTransform.up * 2f, 1f);
			effect.transform.parent = carTransform;
		}
		else
		{
			GainItem(modBox.type, hit);
		}
	}
	/// <summary>
	/// Nitro and gun items return early; skill-form items add a form to SkillFormList or start a
	/// lottery. For each item the owning view reports the box index, and the box is hidden on every
	/// copy that has the collider.
	/// </summary>
	public void GainItem(ModifierBoxType boxType, Collider hit)
	{
		if (boxType == ModifierBoxType.nitro)
		{
			if (IsMine())
			{
				SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f, carTransform);
			}
			// Only one nitro is held; picking up another keeps the count at 1.
			nitroNo = 1;
			var effect = EffectManager.ShowEffect(GraphicalEffect.ModifierBoxHit, carTransform.position + carTransform.up * 2f, 1f); 
			effect.transform.parent = carTransform;
			if (NetworkControllerManager.HaveConnected() && _networkView.isMine && hit != null)
			{
				NetworkControllerManager.ModifierCollision(_networkView.viewID, (int)(ModifierBoxType.nitro), TrackManager.GetBoxGameObjectIndex(hit.gameObject));
			}
			if (hit != null)
			{
				TrackManager.HideBox(hit.gameObject);
			}		
			return;
		}
		if (boxType == ModifierBoxType.gun)
		{
			if (IsMine())
			{
				SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f, carTransform);
			}
			// A gun that is already out is not relaunched, and a transformer may refuse one.
			if (!haveGun)
			{
				if (CanLaunchGun())
				{
					LaunchGun();
				}
			}
			var effect = EffectManager.ShowEffect(GraphicalEffect.ModifierBoxHit, carTransform.position + carTransform.up * 2f, 1f);
			effect.transform.parent = carTransform;
			if (NetworkControllerManager.HaveConnected() && _networkView.isMine && hit != null)
			{
				int index = TrackManager.GetBoxGameObjectIndex(hit.gameObject);
				Debug.Log("Client modifier collision " + index);
				NetworkControllerManager.ModifierCollision(_networkView.viewID, (int)(ModifierBoxType.gun), index);
			}
			if (hit != null)
			{
				TrackManager.HideBox(hit.gameObject);
			}
			return;
		}
		if (IsMine())
		{
			SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f);
		}

		if (hit != null)
		{
			carController.OnHitModifierBox(hit.transform.position);
		}
		SkillForm skillForm;
		switch (boxType)
		{
			case ModifierBoxType.drop:
				skillForm = SkillForm.Drop;
				var dropEffect = EffectManager.ShowEffect(GraphicalEffect.DropBoxHit, carTransform.position + carTransform.up * 2f, 1f);
				dropEffect.transform.parent = carTransform;
				if (IsMine())
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Drop, true);
				}
				this.SkillFormList.Add(skillForm);
				break;
			case ModifierBoxType.homing:
				skillForm = SkillForm.Homing;
				var homingEffect = EffectManager.ShowEffect(GraphicalEffect.HomingBoxHit, carTransform.position + carTransform.up * 2f, 1f);
				homingEffect.transform.parent = carTransform;
				if (IsMine())
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Homing, true);
				}
				this.SkillFormList.Add(skillForm);
				break;
			case ModifierBoxType._global:
				skillForm = SkillForm.Global;
				var globalEffect = EffectManager.ShowEffect(GraphicalEffect.HomingBoxHit, carTransform.position + carTransform.up * 2f, 1f);
				globalEffect.transform.parent = carTransform;
				if (IsMine())
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Global, true);
				}
				this.SkillFormList.Add(skillForm);
				break;
			// Other types start the visual lottery; IELottoring adds the form when it finishes.
			default:
				skillForm = GetRandomizeSkillForm();
				var effect = EffectManager.ShowEffect(GraphicalEffect.GlobalBoxHit, carTransform.position + carTransform.up * 2f, 1f);
				effect.transform.parent = carTransform;
				this.RandomizeSkillForm(skillForm);
				break;
		}
		// The first form picked up becomes the selected one unless a lottery has changed the form.
		if (CurrentSkillForm == SkillForm.Normal && !isSkillChangedForm)
		{
			CurrentSkillForm = SkillFormList[0];
			indexSkillForm = 0;
		}
		if (NetworkControllerManager.HaveConnected() && _networkView.isMine && hit != null)
		{
			NetworkControllerManager.ModifierCollision(_networkView.viewID, (int)skillForm, TrackManager.GetBoxGameObjectIndex(hit.gameObject));
		}
		if (hit != null)
		{
			TrackManager.HideBox(hit.gameObject);
		}

	}
	/// <summary>
	/// Rolls 0..99, multiplied in events. Nitro chance grows with rank index: 6, 8, 12, 18 and 26
	/// percent for ranks 1 to 5. The next 5 values, or 10 with RandomTrapPlenty, give a fake box in
	/// race mode. At rank 3 with a roll of 14: not below 12, and 14 - 12 = 2 &lt; 5, so the box is
	/// fake.
	/// </summary>
	public ModifierBoxType GetRandomModifierBox()
	{
		int[] rankChance = new int[] { 6, 8, 12, 18, 26 };

		int luckyNumber = UnityEngine.Random.Range(0, 100);
		if(EventManager.IsPlayingInEvent)
		{
			luckyNumber *= EventManager.CurrentEvent.nitroChanceMultiplier;
		}
		int chanceGetNitro = rankChance[GameModel.RankCars.IndexOf(this)];
		int trapChanceCountModifier = 5;
		if(GameModel.RandomTrapPlenty)
		{
			trapChanceCountModifier = 10;
		}

		if (luckyNumber < chanceGetNitro)
		{
			return ModifierBoxType.nitro;
		}
		
		else if (luckyNumber - chanceGetNitro < trapChanceCountModifier 
			&& GameModel.CurrentGameMode == GAME_MODE.RACE)
		{
			return ModifierBoxType.fake;
		}
		else
		{
			return ModifierBoxType.random;
		}
	}
	/// <summary>
	/// Records the finish once and is skipped in tutorials. It adds the car to results if missing,
	/// updates rankings and local stats, ends the race for the AI offline and informs peers. For
	/// the local car it also plays the finish music, switches to auto drive and awards stars.
	/// </summary>
	public void FinishMatch(int _matchTime)
	{
		if (GameModel.IsInGameTutorial || IsFinished)
		{
			return;
		}
		int finishPosition = 0;
		FinishTime = _matchTime;
		bool isAlreadyInResult = false;
		// Offline the car object itself is looked up; in multiplayer any result entry with the
		// same network number counts.
		if (!GameManager.IsMultiplay)
		{
			if (GameModel.ResultCar.Contains(this))
			{
				isAlreadyInResult = true;
			}
		}
		else
		{
			for (int i = 0; i < GameModel.ResultCar.Count; i++)
			{
				if (GameModel.ResultCar[i].networkNumber == networkNumber)
				{
					isAlreadyInResult = true;
					break;
				}
			}
		}
		if (!isAlreadyInResult)
		{
			GameModel.AddResultCar(this);
			finishPosition = GameModel.ResultCar.IndexOf(this) + 1;
			GameModel.OnFinish(this, finishPosition - 1, false);
			if (IsMine())
			{
				if (finishPosition <= 3)
				{
					// Counts top-three finishes in saved preferences and shows the ranking popup
					// on the third.
					int numberInTopRanking = PlayerPrefs.GetInt("NumberInTopRanking");
					numberInTopRanking++;
					if (numberInTopRanking == 3)
					{
						GameManager.ShowPopupRanking();
					}
					PlayerPrefs.SetInt("NumberInTopRanking", numberInTopRanking);
				}
				if (GameManager.IsMultiplay)
				{
					Debug.Log("=============My car name=================:" + carName);
					PHPHandler.UpdateScoreRanking(SystemInfo.deviceUniqueIdentifier, carName, finishPosition);
				}
			}
			if (IsMine() && finishPosition == 1)
			{
				Debug.Log("Xe ve nhat :");
				PlayerData.UpdateWinAllTank(carNumber, carUpgrade);
				PlayerData.UpdateMinTime(GameManager.CurrentMapID, FinishTime);
				PlayerData.UpdateWinCar(carNumber);
				PlayerData.UpdateWinMap(GameManager.CurrentMapID);
				if (!isUseSkill)
				{
					GameModel.OnPeacefulWin();
				}
			}
		}
		if (!NetworkControllerManager.HaveConnected() && ownerSide == 0)
		{
			EndGameForAI();
		}
		else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
		{
			finishPosition = GameModel.ResultCar.IndexOf(this) + 1;
			PositionMultiplay = finishPosition;
			NetworkControllerManager.FinishMatchCar(_matchTime, _networkView.viewID, finishPosition);
		}
		if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom && IsMine())
		{
			NetworkControllerManager.FinishMatchClientCar(_networkView.viewID, _matchTime);
		}
		isFinished = true;
		if (IsMine())
		{
			if (GameManager.CurrentVersion > 102)
			{
				GameManager.StopSoundBG();
				SoundManager.PlayClipLoop(SoundClipEnum.finish_map, 0.18f, "finish_map");
			}
			CheckAchievementDodge(0, GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID]);
			((PlayerController)carController).StartAuto();
			int previousStars = GameManager.StarNumberForMaps[GameManager.CurrentMapID];
			// One star for first place, plus 3 - i for the first time threshold i that was beaten.
			// With thresholds 60, 90, 120 and a time of 80, i = 1 adds 2 for 3 stars; a non-winner
			// gets 0. Only a better result is saved.
			int earnedStars = GameModel.ResultCar.IndexOf(GameModel.PlayerCar) == 0 ? 1 : 0;
			if (earnedStars > 0)
			{
				for (int i = 0; i < Common.timeForStarOfMaps[GameManager.CurrentMapID].Length; i++)
				{
					if (finishTime < Common.timeForStarOfMaps[GameManager.CurrentMapID][i])
					{
						earnedStars += 3 - i;
						break;
					}
				}
			}
			GameManager.CurrentMapStar = earnedStars;
			if (earnedStars > previousStars)
			{
				GameManager.StarNumberForMaps[GameManager.CurrentMapID] = earnedStars;
				PlayerData.SaveProfileStarNumberForMap(GameManager.ProfileID);
				Debug.Log("SAVE STAR FOR MAP " + Common.mapNames[GameManager.CurrentMapID] + " : " + earnedStars);
			}
		}
	}
	/// <summary>
	/// Ends the race for a car that has not crossed the line. Offline and on the master, its time
	/// is extrapolated from track progress, and the master broadcasts it; other clients take the
	/// given time.
	/// </summary>
	public void FinishMatchAI(int _matchTime)
	{
		GameModel.AddResultCar(this);
		int resultIndex = GameModel.ResultCar.IndexOf(this);
		GameModel.OnFinish(this, resultIndex, false);
		GameModel.RemoveNetworkCar(this);
		if (!NetworkControllerManager.HaveConnected())
		{
			FinishTime = GetPredictionFinishTime(_matchTime);
		}
		else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
		{
			FinishTime = GetPredictionFinishTime(_matchTime);
			NetworkControllerManager.FinishMatchAICar(FinishTime, _networkView.viewID);
		}
		else if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isNonMasterClientInRoom)
		{
			FinishTime = _matchTime;
		}
		isFinished = true;
	}
	/// <summary>
	/// Undoes the zone effects from OnTriggerEnter; the sand splash stops following and is hidden
	/// at once.
	/// </summary>
	void OnTriggerExit(Collider hit)
	{
		switch (hit.tag)
		{
			case "CantHandling":
				if (!isFlyingType)
				{
					EnableOilTrails(1f);
				}
				break;
			case "ModifierBoxDetector":
				carController.OnExitModifierBox();
				break;
			case "Sucking":
				isBeingSucked = false;
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.drag /= 2f;
				}
				suckingObject = null;
				break;
			case "Swamp":
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.drag /= 2f;
				}
				isCrossingSwamp = false;
				break;
			case "Cyclone":
				carController.OnExitCycloneZone();
				break;
			case "MoneyGroupExit":
				hit.transform.parent.GetComponent<MoneyGroupDetector>().MoneyGroupExitArea(carNumber);
				break;
			case "SandSplash":
				sandSplashObj.GetComponent<SandSplash>().followTransform = null;
				EffectManager.HideImmediately(sandSplashObj);
				break;
		}
	}
	/// <summary>
	/// Within 2 units, the local car earns 2 gold offline or 4 in multiplayer, or for a pumpkin 1
	/// or 2 screws; every copy hides the item.
	/// </summary>
	void MoneyItemCollision(Collider hit)
	{
		if (Vector3.Distance(carTransform.position, hit.gameObject.transform.position) > 2f)
		{
			return;
		}

		MoneyItem moneyItem = hit.gameObject.GetComponent<MoneyItem>();

		if (IsMine())
		{
			if (!moneyItem.isPumkin)
			{
				if (!GameManager.IsMultiplay)
				{
					RewardGold(2, 1f);
					GameModel.OnPlayerCollectedGold(2);
				}
				else
				{
					RewardGold(4, 1f);
					GameModel.OnPlayerCollectedGold(4);
				}
			}
			else
			{
				if (!GameManager.IsMultiplay)
				{
					TransactionLog.AddScrewAction(TransactionAction.RewardPumpkin, 1);
					RewardScrew(1, 1f);
					GameModel.OnPlayerCollectedScrew(1);
				}
				else
				{
					TransactionLog.AddScrewAction(TransactionAction.RewardPumpkin, 2);
					RewardScrew(2, 1f);
					GameModel.OnPlayerCollectedScrew(2);
				}
			}
		}
		moneyItem.Hide(true);
	}
	public void RewardGold(int amount)
	{
		RewardGold(amount, 3f);
	}
	/// <summary>
	/// Adds to this car's gold tally and floats a label, parented to the car, for duration seconds.
	/// </summary>
	public void RewardGold(int amount, float duration)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f, carTransform);
		carGoldCollec += amount;


		var goldText = EffectManager.ShowEffect(GraphicalEffect.PunchText, carTransform.position + carTransform.up * 0.5f
			- carTransform.right * 0.4f + carTransform.forward * 0.5f, 1f);
		goldText.transform.parent = carTransform;
		goldText.transform.localEulerAngles = new Vector3(0, 0, 0);
		goldText.GetComponent<TextMesh>().text = "+" + amount + " GOLD";
		Utility.PunchText(goldText, duration);
	}
	void PunchLine(string punchLine, float delay)
	{
		StartCoroutine(IEPunchLine(punchLine, delay));
	}
	/// <summary>
	/// Shows the text after delay with a random lift of 0 to 2 units, so lines shown together land
	/// at different heights.
	/// </summary>
	IEnumerator IEPunchLine(string punchLine, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		GameObject punchLineObj = EffectManager.ShowEffect(GraphicalEffect.PunchText, carTransform.position + carTransform.up * 0.5f
			- carTransform.right * 0.4f + carTransform.forward * 0.5f + UnityEngine.Random.Range(0f, 2f) * Vector3.up, 1f);
		punchLineObj.transform.parent = carTransform;
		punchLineObj.transform.localEulerAngles = new Vector3(0, 0, 0);
		punchLineObj.GetComponent<TextMesh>().text = punchLine;
		Utility.PunchText(punchLineObj, 3f);
	}
	public void RewardScrew(int amount)
	{
		RewardScrew(amount, 3f);
	}
	/// <summary>
	/// Screws go to the global GameManager.Screws total rather than a per-car counter.
	/// </summary>
	public void RewardScrew(int amount, float duration)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f, carTransform);

		GameManager.Screws += amount;

		var screwText = EffectManager.ShowEffect(GraphicalEffect.PumkinItemHit, carTransform.position + carTransform.up * 0.5f
			- carTransform.right * 0.4f + carTransform.forward * 0.5f, 1f);
		screwText.transform.parent = carTransform;
		screwText.transform.forward = CameraControl.ParentCamera.forward;
		screwText.transform.localEulerAngles = new Vector3(0, 0, 0);
		screwText.GetComponent<TextMesh>().text = "+" + amount + " screw";
		Utility.PunchText(screwText, duration);
	}

	/// <summary>
	/// Knocked, Soaked or Stun blocks skill use.
	/// </summary>
	public bool CanUseSkill()
	{
		for (int i = 0; i < ailmentList.Count; i++ )
		{
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Knocked ||
				ailmentList[i].ailmentNumber == (int)AilmentEnum.Soaked ||
				ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun)
			{
				return false;
			}
		}
		return true;
	}
	public bool HasEnoughMana(float manaCost)
	{
		if(CurrentMana >= manaCost)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Dying, dead or kinematic cars are left alone. Otherwise the simulating copy loses all
	/// velocity, and every copy drops its throttle to zero so it has to build up again.
	/// </summary>
	public void StopCar()
	{
		if (IsDying || IsDied || carRigidbody.isKinematic)
		{
			return;
		}
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.velocity = Vector3.zero;
			carRigidbody.angularVelocity = Vector3.zero;
		}
		throttleForce = 0f;
	}
	public void StopEngine()
	{
		isEngineStarted = false;

		StopCar();
	}
	/// <summary>
	/// Adds amount * 100000 to throttle at once, so 20 adds 2000000; CalculateThrotleForce caps it
	/// at MaxEngineForce the next time its forward branch runs. The Speed ailment also lets
	/// FixedUpdate apply throttle while airborne, through HasSpeedBoost.
	/// </summary>
	public void BoostSpeed(float amount, float duration)
	{
		throttleForce += amount * 100000f;
	
		Ailment boostAilment = new Ailment((int)AilmentEnum.Speed);
		boostAilment.PowerParameters.Add(amount);
		boostAilment.EffectDuration = duration;
		AddAilment(boostAilment);

		if(IsMine())
		{
			GameObject boostEffect = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, carTransform.position + Vector3.up, duration + 1f);
			boostEffect.transform.parent = carTransform;
			boostEffect.transform.forward = carTransform.forward;
		}
	}
	bool HasSpeedBoost()
	{
		for (int i = 0; i < ailmentList.Count; i++)
		{
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Speed)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The slow amount is capped at maxSpeed - 5, leaving at least 5 units per second of cap. A car
	/// faster than the reduced cap has its velocity cut to the larger of the cap and half its
	/// speed: maxSpeed 35, amount 30 and speed 30 give a cap of 5 and a new speed of 15.
	/// </summary>
	public void ReduceSpeed(float amount, float duration)
	{
		Ailment reduceAilment = new Ailment((int)AilmentEnum.Slow);
		if (amount > maxSpeed - 5f)
		{
			amount = maxSpeed - 5f;
		}
		reduceAilment.PowerParameters.Add(amount);
		reduceAilment.EffectDuration = duration;
		AddAilment(reduceAilment);

		float reduceMaxSpeed = maxSpeed - amount;
		if (!carRigidbody.isKinematic &&
			CurrentSpeed > reduceMaxSpeed)
		{
			if (PhotonNetwork.room == null || _networkView.isMine)
			{
				carRigidbody.velocity = carRigidbody.velocity.normalized * Mathf.Max(reduceMaxSpeed, CurrentSpeed / 2);
			}
		}
	}
	public void ReduceHandling(float amount, float duration)
	{
		Ailment reduceHandlingAilment = new Ailment((int)AilmentEnum.Handling);
		reduceHandlingAilment.EffectDuration = duration;
		reduceHandlingAilment.PowerParameters.Add(amount);
		AddAilment(reduceHandlingAilment);
	}
	/// <summary>
	/// Walks backwards because RemoveAilment takes entries out of the list.
	/// </summary>
	public void RestoreHandling()
	{
		for (int i = ailmentList.Count - 1; i >= 0; i-- )
		{
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Handling)
			{
				RemoveAilment(ailmentList[i]);
			}
		}
	}

	public void RestoreSpeed()
	{
		for (int i = ailmentList.Count - 1; i >= 0; i--)
		{
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Slow)
			{
				RemoveAilment(ailmentList[i]);
			}
		}
	}
	/// <summary>
	/// Squash speed; the flattening in Update lasts 1 / hammeredSpeed seconds.
	/// </summary>
	float hammeredSpeed = 4f;
	/// <summary>
	/// Ignored while already squashed. Otherwise the squash animates in Update, the scale is
	/// restored after duration, and a 20-unit slow runs for the same time.
	/// </summary>
	public void HammerDown(float duration)
	{
		if (!isHammered)
		{
			isHammered = true;
			timeSinceStartHammered = 0f;
			StartCoroutine(IERestoreHammerDown(duration));
			ReduceSpeed(20f, duration);
		}
	}
	void HammeringDown(float timePassed)
	{
		carTransform.localScale = new Vector3(carTransform.localScale.x, 
			Mathf.Lerp(firstCarScaleY, hammeredCarScaleY, timePassed), carTransform.localScale.z);
	}
	IEnumerator IERestoreHammerDown(float duration)
	{
		yield return new WaitForSeconds(duration);
		carTransform.localScale = new Vector3(carTransform.localScale.x,
			firstCarScaleY, carTransform.localScale.z);
		isHammered = false;
	}
	/// <summary>
	/// Set by the Sucking and Swamp triggers and cleared by OnTriggerExit, or by CheckShrinkDown
	/// once the car is swallowed.
	/// </summary>
	bool isBeingSucked = false;
	Transform suckingObject;
	bool isCrossingSwamp;

	/// <summary>
	/// Below the given speed, a car in a sucking zone must also be within 0.5 units of its centre
	/// (0.25 squared); with no sucking object, as in a swamp, slowing down is enough. Both flags
	/// are cleared so this happens once per entry.
	/// </summary>
	void CheckShrinkDown(float shrinkVelocity)
	{
		if (carRigidbody.velocity.sqrMagnitude < shrinkVelocity * shrinkVelocity)
		{
			if (suckingObject != null)
			{
				if ((suckingObject.position - carTransform.position).sqrMagnitude < 0.25f)
				{
					StartCoroutine(ShrinkDown());
					isBeingSucked = false;
					isCrossingSwamp = false;
				}
			}
			else
			{
				StartCoroutine(ShrinkDown());
				isBeingSucked = false;
				isCrossingSwamp = false;
			}
		}
	}
	/// <summary>
	/// Moves the current checkpoint one forward, wrapping to 0 after the last, so the next reset
	/// places the car past the hole. For one second the wheels are off, the collider is a trigger
	/// and drag is five times higher.
	/// </summary>
	IEnumerator ShrinkDown()
	{
		int currentCheckPointIndex = Array.IndexOf(TrackManager.checkPointTransforms, CurrentCheckPointTranform.myTranform);
		int newCheckPointIndex = currentCheckPointIndex + 1;
		if (newCheckPointIndex >= TrackManager.checkPointTransforms.Length)
		{
			newCheckPointIndex -= TrackManager.checkPointTransforms.Length;
		}
		CurrentCheckPointTranform = TrackManager.checkPointTransforms[newCheckPointIndex].GetComponent<Checkpoint>();
		CameraControl.DisableFollowFunction(4f, false);
		
		if (!isFlyingType)
		{
			for (int i = 0; i < allWheels.Length; i++)
			{
				allWheels[i].enabled = false;
			}
		}
		collider.isTrigger = true;
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.drag *= 5f;
		}
		yield return new WaitForSeconds(1f);
		if (!isFlyingType)
		{
			for (int i = 0; i < allWheels.Length; i++)
			{
				allWheels[i].enabled = true;
			}
		}
		collider.isTrigger = false;
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.drag /= 5f;
		}
	}
	/// <summary>
	/// Makes the body kinematic on the simulating copy, which stops physics collisions from moving
	/// it.
	/// </summary>
	public void TurnOffCollision()
	{
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.isKinematic = true;
		}
	}
	public void TurnOnCollision()
	{
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.isKinematic = false;
		}
	}
	/// <summary>
	/// Starts one delayed coroutine per wheel; needs trailRenderers, which SetCar creates only when
	/// all four wheel colliders exist.
	/// </summary>
	void EnableOilTrails(float duration)
	{
		for (int i = 0; i < 4; i++)
		{
			StartCoroutine(EnableSingleOilTrail(duration, i));
		}
	}
	/// <summary>
	/// After 0.1 s the wheel's own trail is set to the remaining time. If the wheel has no child
	/// copy yet, a black copy follows it for that time and is then detached with a very long
	/// lifetime, so the mark stays on the ground.
	/// </summary>
	IEnumerator EnableSingleOilTrail(float duration, int wheelIndex)
	{
		yield return new WaitForSeconds(0.1f);
		duration -= 0.1f;
		trailRenderers[wheelIndex].time = duration;
		if (trailRenderers[wheelIndex].transform.childCount == 0)	// Create only one dry trail for each wheel
		{
			GameObject trailCopyObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
			trailCopyObj.transform.parent = trailRenderers[wheelIndex].transform;
			trailCopyObj.transform.localPosition = Vector3.zero;
			TrailRenderer copiedTrail = trailCopyObj.GetComponent<TrailRenderer>();
			copiedTrail.enabled = true;
			copiedTrail.startWidth = 0.15f;
			copiedTrail.endWidth = 0.15f;
			copiedTrail.material = trailOilMaterials;
			trailCopyObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
			yield return new WaitForSeconds(duration);
			trailCopyObj.transform.parent = null;
			copiedTrail.time = 9999f;
			trailCopyObj.AddComponent<HideWhenCameraDoesntSee>();
		}
	}
	/// <summary>
	/// Copies the wheel's trail, or makes a bare one when trails are missing, as a 0.5-wide skid
	/// mark lasting 9999 seconds. It follows the wheel through TireTrail until DisableSkidMark
	/// detaches it; test trails skip the follower.
	/// </summary>
	void EnableSkidMark(int wheelIndex)
	{
		GameObject skidMarkObj;
		if (trailRenderers != null && trailRenderers.Length > wheelIndex)
		{
			skidMarkObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
			skidMarkObj.transform.parent = trailRenderers[wheelIndex].transform;
		}
		else
		{
			skidMarkObj = new GameObject();
			skidMarkObj.AddComponent<TrailRenderer>();
			skidMarkObj.transform.parent = carTransform;
		}
		skidMarkObj.transform.localPosition = Vector3.zero;
		TrailRenderer copiedTrail = skidMarkObj.GetComponent<TrailRenderer>();
		copiedTrail.enabled = true;
		copiedTrail.startWidth = 0.5f;
		copiedTrail.endWidth = 0.5f;
		copiedTrail.material = skidMarkMaterial;
		copiedTrail.time = 9999f;
		if (!isTestingTrail)
		{
			skidMarkObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
			skidMarkObj.AddComponent<HideWhenCameraDoesntSee>();
		}
		skidMarkObjs[wheelIndex] = skidMarkObj;
	}
	public void EnableDustTrail(Vector3 trailPos, float duration)
	{
		EnableDustTrail(trailPos, duration, false);
	}
	/// <summary>
	/// Replaces dustTrailObj with a new effect parented to the car; FixedUpdate hides it after
	/// duration seconds, or sooner when the car leaves the ground.
	/// </summary>
	public void EnableDustTrail(Vector3 trailPos, float duration, bool isLongTrail)
	{
		if (!isLongTrail)
		{
			dustTrailObj = EffectManager.ShowEffect(GraphicalEffect.DustTrail, trailPos, 9999f);
		}
		else
		{
			dustTrailObj = EffectManager.ShowEffect(GraphicalEffect.DustTrailLong, trailPos, 9999f);
		}
		dustTrailObj.transform.parent = carTransform;
		disableDustCountdown = duration;
	}
	/// <summary>
	/// Unparents the trail so it stops moving with the car, then fades it over a second; requires a
	/// current dustTrailObj.
	/// </summary>
	public void DisableDustTrail()
	{
		EffectManager.Hide(dustTrailObj, 1f);
		dustTrailObj.transform.parent = null;
		dustTrailObj = null;
		disableDustCountdown = 0f;
	}
	/// <summary>
	/// Detaching leaves the mark in the world and frees the slot for a new one; any dust goes too.
	/// </summary>
	void DisableSkidMark(int wheelIndex)
	{
		skidMarkObjs[wheelIndex].transform.parent = null;
		skidMarkObjs[wheelIndex] = null;
		if(dustTrailObj)
		{
			DisableDustTrail();
		}
	}
	public bool IsDustTrailEnabled()
	{
		return dustTrailObj != null;
	}
	/// <summary>
	/// Only wheels 0 and 1, the back wheels in allWheels, get nitro trails.
	/// </summary>
	public void EnableNitroTrails(float duration)
	{
		for (int i = 0; i < 2; i++)
		{
			StartCoroutine(EnableSingleNitroTrail(duration, i));
		}
	}
	/// <summary>
	/// Same sequence as the oil trail, but 0.35 wide with the nitro material, and a new copy on
	/// every call.
	/// </summary>
	IEnumerator EnableSingleNitroTrail(float duration, int wheelIndex)
	{
		yield return new WaitForSeconds(0.1f);
		duration -= 0.1f;
		trailRenderers[wheelIndex].time = duration;
	

		GameObject trailCopyObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
		trailCopyObj.transform.parent = trailRenderers[wheelIndex].transform;
		trailCopyObj.transform.localPosition = Vector3.zero;
		TrailRenderer copiedTrail = trailCopyObj.GetComponent<TrailRenderer>();
		copiedTrail.enabled = true;
		copiedTrail.startWidth = 0.35f;
		copiedTrail.endWidth = 0.35f;
		copiedTrail.material = trailNitroMaterials;
		trailCopyObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
		yield return new WaitForSeconds(duration);
		trailCopyObj.transform.parent = null;
		copiedTrail.time = 9999f;
		trailCopyObj.AddComponent<HideWhenCameraDoesntSee>();
	}
	
	/// <summary>
	/// Counts once per incoming shot: _wasActiveDodge must be cleared through WasActiveDodge before
	/// another dodge or fail registers. It updates dodge stats outside tutorials, notifies the
	/// local side, runs any pending callback once, performs the dodge and informs peers.
	/// </summary>
	public void OnDodgeSuccess(bool isLeft)
	{
		if (_wasActiveDodge)
		{
			return;
		}
		_wasActiveDodge = true;
		if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
		{
			InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		}
		if (!GameModel.IsInGameTutorial)
		{
			GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID]++;
			GameManager.NumberDodSuccessSequence++;
			CheckAchievementDodge(GameManager.NumberDodSuccessSequence, 0);
			
			GameModel.OnPlayerDodgeSuccess();
			if (GameManager.NumberDodSuccessSequence >= 2)
			{
				GameModel.OnPlayerDodgeStreakGain();
			}
		}
		if (!NetworkControllerManager.HaveConnected())
		{
			GamePresentation.staticScript.AddNotifications("Dodge Success", true);
		}
		else if (NetworkControllerManager.HaveConnected()
			&& ownerSide == GameManager.NetworkNumber)
		{
			GamePresentation.staticScript.AddNotifications("Dodge Success", true);
		}
		if (GamePresentation.CallBack != null)
		{
			GamePresentation.CallBack();
			GamePresentation.CallBack = null;
		}
		DodgePerform(isLeft);

		if (NetworkControllerManager.HaveConnected() && IsMine())
		{
			NetworkControllerManager.dodgeSuccessCar(isLeft, _networkView.viewID, GamePresentation.LastestUniqueAmmoID);
		}
	}
	/// <summary>
	/// The owner's camera stops following for 0.2 s. A 0.2 s Boost ailment carries a sideways power
	/// of 1 or -1, times 3 except for car 1. dodgingValue is -1 for left and 1 for right, and
	/// ApplyThrotleForce spends it as one impulse along the car's right axis of half evasionForce.
	/// </summary>
	void DodgePerform(bool isLeft)
	{
		if (IsMine())
		{
			CameraControl.SetFollowTransform(null);
			StartCoroutine(IERestoreCameraAfterDodge());
		}
		Ailment dodgeBoostAilment = new Ailment((int)AilmentEnum.Boost);
		dodgeBoostAilment.EffectDuration = 0.2f;
		float dodgeForce = isLeft ? 1 : -1;
		if (carNumber == 1)
		{
			dodgeForce *= 1f;
		}
		else
		{
			dodgeForce *= 3f;
		}
		dodgeBoostAilment.PowerParameters.Add(dodgeForce);
		AddAilment(dodgeBoostAilment);
		dodgingValue = 1;
		if (isLeft)
		{
			dodgingValue = -1;
		}
	}
	/// <summary>
	/// Peers mark the matching network shot as dodged, then replay the movement.
	/// </summary>
	public void OnDodgeSuccessMultiplay(bool isLeft, int uniqueAmmoID)
	{
		Debug.Log("DodgeSuccessMultiplay");
		for (int i = 0; i < GameModel.NetworkAmmunition.Count; i++)
		{
			if (GameModel.NetworkAmmunition[i].NetworkUniqueID == uniqueAmmoID)
			{
				GameModel.NetworkAmmunition[i].DodgeProcess();
			}
		}

		DodgePerform(isLeft);
	}
	/// <summary>
	/// Pending dodge direction for ApplyThrotleForce: -1 left, 1 right, 0 none; it returns to 0
	/// after one impulse.
	/// </summary>
	private int dodgingValue = 0;
	public Car lastAttacker;
	GameObject carAccelSoundObj;

	GameObject sandSplashObj;
	bool _wasActiveDodge;
	public bool WasActiveDodge
	{
		get { return _wasActiveDodge; }
		set { _wasActiveDodge = value; }
	}
	/// <summary>
	/// Uses the same once-per-shot guard; resets the dodge streak and applies a 0.2 s Boost ailment
	/// with power 2.
	/// </summary>
	public void DodgeFail()
	{
		if (_wasActiveDodge)
		{
			return;
		}
		_wasActiveDodge = true;
		if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
		{
			InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		}
		Debug.Log("Ne That Bai");

		GameManager.NumberDodSuccessSequence = 0;
		if (!NetworkControllerManager.HaveConnected())
		{
			GamePresentation.staticScript.AddNotifications("Dodge Fail", true, Color.red);
		}
		else if (NetworkControllerManager.HaveConnected()
			&& ownerSide == GameManager.NetworkNumber)
		{
			GamePresentation.staticScript.AddNotifications("Dodge Fail", true, Color.red);
		}
		Ailment dodgeSlowAilment = new Ailment((int)AilmentEnum.Boost);
		dodgeSlowAilment.EffectDuration = 0.2f;
		dodgeSlowAilment.PowerParameters.Add(2f);
		AddAilment(dodgeSlowAilment);

		if (NetworkControllerManager.HaveConnected() && IsMine())
		{
			NetworkControllerManager.dodgeFailCar(_networkView.viewID, GamePresentation.LastestUniqueAmmoID);
		}
	}
	public void DodgeFailMultiplay(int uniqueAmmoID)
	{
		Debug.Log("DodgeFailMultiplay");
		Ailment dodgeSlowAilment = new Ailment((int)AilmentEnum.Boost);
		dodgeSlowAilment.EffectDuration = 0.2f;
		dodgeSlowAilment.PowerParameters.Add(2f);
		AddAilment(dodgeSlowAilment);
	}
	/// <summary>
	/// Success chance falls with difficulty, from 70 at 0 down to 40 at 3. The roll is 0..99 and
	/// the comparison is inclusive, so a value of 40 passes 41 of 100 rolls.
	/// </summary>
	public void ProcessDodgeClickBtn(bool _isLeft)
	{
		int winRateValue;
		switch (GameManager.Difficulty)
		{
			case 3:
				winRateValue = 40; break;
			case 2:
				winRateValue = 50; break;
			case 1:
				winRateValue = 60; break;
			case 0:
				winRateValue = 70; break;
			default:
				winRateValue = 70; break;
		}

		if (UnityEngine.Random.Range(0, 100) <= winRateValue)
		{
			// Dodge success
			OnDodgeSuccess(_isLeft);
		}
		else
		{
			// Dodge fail
			DodgeFail();
		}
	}
	/// <summary>
	/// Adds an incoming shot once and refreshes the warning.
	/// </summary>
	public void AddTargetingAmmunitions(BaseAmmunition ammunition)
	{
		if (!_targetingAmmunitions.Contains(ammunition))
		{
			_targetingAmmunitions.Add(ammunition);
			CheckUpdateDisplayComingAmmunition();
		}
	}
	/// <summary>
	/// Drops shots above y 500, sorts the rest by time to impact on this car, and publishes the
	/// soonest with its countdown when it differs from the one shown.
	/// </summary>
	void CheckUpdateDisplayComingAmmunition()
	{
		for (int i = _targetingAmmunitions.Count - 1; i >= 0; i--)
		{
			if (_targetingAmmunitions[i].transform.position.y > 500f)
			{
				RemoveTargetingAmmunitions(_targetingAmmunitions[i]);
			}
		}
		_targetingAmmunitions.Sort((BaseAmmunition ammoX, BaseAmmunition ammoY) =>
		{
			if (ammoX.GetIncomingCountdown(this) <= ammoY.GetIncomingCountdown(this))
			{
				return -1;
			}
			return 1;
		});
		if (_targetingAmmunitions.Count > 0 && GamePresentation.TargetingAmmunition != _targetingAmmunitions[0])
		{
			GamePresentation.TargetingAmmunition = _targetingAmmunitions[0];
			GamePresentation.TargetHitCountdown = _targetingAmmunitions[0].GetIncomingCountdown(this);
		}
	}
	/// <summary>
	/// Clears the display first if it showed this shot, so the refresh can pick the next one.
	/// </summary>
	public void RemoveTargetingAmmunitions(BaseAmmunition ammunition)
	{
		if (GamePresentation.TargetingAmmunition == ammunition)
		{
			GamePresentation.TargetingAmmunition = null;
		}
		_targetingAmmunitions.Remove(ammunition);
		CheckUpdateDisplayComingAmmunition();
	}
	/// <summary>
	/// Casts 5 units along the car's down axis against layer 12 only. On a hit the shadow sits 0.05
	/// above the hit point and shrinks with height: scale 0.25 - 0.1 * distance, so 1 unit gives
	/// 0.15 and 2.5 or more gives 0. The ground normal is flipped to face up. With no hit the
	/// shadow is hidden.
	/// </summary>
	public void UpdateShadowPlane()
	{
		if (shadowTransform != null && shadowRenderer == null)
		{
			shadowRenderer = shadowTransform.GetComponentInChildren<Renderer>();
		}
		int shadowLayerMask = 1 << 12;
		if (Physics.Raycast(carTransform.position, -carTransform.up, out rayShadowPlane, 5f, shadowLayerMask))
		{
			if (!shadowRenderer.enabled)
			{
				shadowRenderer.enabled = true;
			}
			distanceToGround = rayShadowPlane.distance;
			// distantPlanes keeps the last five hit distances for farthestDistantToGround.
			distantPlanes.Add(rayShadowPlane.distance);
			if (distantPlanes.Count > 5)
			{
				distantPlanes.RemoveAt(0);
			}
			farthestDistantToGround = Mathf.Max(distantPlanes.ToArray());
			shadowTransform.localPosition = new Vector3(0f, 0.05f - rayShadowPlane.distance, 0f);
			float shadowScale = 0.25f - 0.1f * rayShadowPlane.distance;
			if (shadowScale < 0f)
			{
				shadowScale = 0f;
			}
			shadowTransform.localScale = new Vector3(shadowScale, 1f, shadowScale);
			latestGroundNormal = rayShadowPlane.normal;
			if (Vector3.Angle(latestGroundNormal, Vector3.up) > 90f)
			{
				latestGroundNormal = -latestGroundNormal;
			}
		}
		else if (shadowRenderer.enabled)
		{
			shadowRenderer.enabled = false;
		}
	}
	/// <summary>
	/// Player-requested reset: no delay, the car is placed ahead of its own position instead of at
	/// its checkpoint, and peers are not told.
	/// </summary>
	public void SelfReset()
	{
		if (GamePresentation.IsGamePaused) return;

		StartCoroutine(IEResetCar(0f, true));		
	}
	/// <summary>
	/// Ignored while paused. Starts the local reset, and when connected during a running match
	/// tells other peers, with the timestamp of the last sent sample.
	/// </summary>
	public void ResetCar(float delay)
	{
		if (GamePresentation.IsGamePaused) return;

		StartCoroutine(IEResetCar(delay, false));
		
		if (PhotonNetwork.connected && _networkView != null && !GameModel.IsEndMatch())
		{
			_networkView.RPC("RPCResetCar", PhotonTargets.Others, delay, lastSendTimestamp);
		}
	}
	/// <summary>
	/// Delays the remote copy's reset by how far its replay lags the sender: a last sent time of
	/// 10.3 against a replay time of 10.1 adds 0.2 seconds.
	/// </summary>
	[RPC]
	void RPCResetCar(float delay,double _lastNetworkTimestamp) 
	{
		float newDelay = (float)(_lastNetworkTimestamp - clientProcessingTimestamp);
		StartCoroutine(IEResetCar(delay + newDelay, false));
	}

	/// <summary>
	/// A reset in progress ignores new ones; IsReseting stays set until IERestartEngine finishes,
	/// which also blocks AddAilment. Before the delay, torque is cleared, the engine loop paused
	/// and the transformer reset. Then the car is stopped, placed at the free spot from
	/// GetPositionReset, rotated to the checkpoint's eulerReset and restarted.
	/// </summary>
	IEnumerator IEResetCar(float delay, bool isSelfReset)
	{
		if (IsReseting)
		{
			yield break;
		}

		if (IsMine())
		{
			CameraControl.SetFollowTransform(null);
		}
		IsReseting = true;
		torqueForce = 0f;
		if (IsMine() && carEngineSoundPlayer != null)
		{
			AudioSource engineAudioSource = carEngineSoundPlayer.GetComponentInChildren<AudioSource>();
			if (engineAudioSource != null)
			{
				engineAudioSource.Stop();
			}
		}
		
		if(transformerScript != null)
		{
			transformerScript.OnReset();
		}
		
		yield return new WaitForSeconds(delay);
		Vector3 posReset = GetPositionReset(isSelfReset);
		if (IsMine())
		{
			CameraControl.SetFollowTransform(carTransform);
			GameModel.ResetCamera(posReset);
		}
		if (CurrentCheckPointTranform)
		{
			StopCar();
			carTransform.position = posReset;
			Vector3 _rotation = CurrentCheckPointTranform.eulerReset;
			carTransform.rotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y, _rotation.z));
			// The reset effect appears only when the camera is within about 6.3 units (40
			// squared); it is placed on ground layer 10 or 12 below, with its up axis turned
			// upward.
			if ((carTransform.position - CameraControl.ParentCamera.position).sqrMagnitude <= 40)
			{
				int groundLayerMask = 1 << 10 | 1 << 12;
				Vector3 effectPos = posReset; Vector3 effectUp = carTransform.up;
				RaycastHit hitInfo;
				if (Physics.Raycast(carTransform.position, Vector3.down, out hitInfo, 10f, groundLayerMask))
				{
					effectPos = hitInfo.point;
					effectUp = hitInfo.normal;
					if (effectUp.y < 0)
					{
						effectUp = -effectUp;
					}
				}
				GameObject resetEffectObj = EffectManager.ShowEffect(GraphicalEffect.ResetCarEffect, effectPos, 2f);
				resetEffectObj.transform.up = effectUp;
			}
		}
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.isKinematic = false;
		}
		yield return StartCoroutine(IERestartEngine(1f));
		TIMERESETCAR = 0f;
		// Sides at or past NumberOfPlayers are AI; their controller gets OnResetCar, and a failed
		// cast is only logged.
		if (carController.ownerSide >= GameManager.NumberOfPlayers)
		{
			try
			{
				AIController aiController = (AIController)carController;
				if (aiController != null)
				{
					aiController.OnResetCar();
				}
			}
			catch
			{
				Debug.Log("Cant cast");
			}
		}
	}
	/// <summary>
	/// Steps 2 units along world Z from the checkpoint, or from the car's own position on a self
	/// reset, until the ground below is not another car. With nothing below, the first spot is kept.
	/// </summary>
	Vector3 GetPositionReset (bool isSelfReset)
	{
		Vector3 checkPos;
		int count = 0;
		RaycastHit hitShadow;
		do
		{
			checkPos = CurrentCheckPointTranform.myTranform.position + new Vector3(0, 2f, count * 2f);
			if (isSelfReset)
			{
				checkPos = carTransform.position + new Vector3(0, 0, count * 2f);
			}
			Physics.Raycast(checkPos, Vector3.down, out hitShadow);
			count++;
		}
		while (hitShadow.transform != null && hitShadow.transform.tag == "Car" && hitShadow.transform.GetComponentInParent<Car>() != this);
		return checkPos;
	}
	/// <summary>
	/// Stunned or wall-banging cars get no push, and nothing is added at or above FinalMaxSpeed. A
	/// pending dodge becomes one sideways impulse instead of the throttle for that step;
	/// torqueForceMultipler scales both.
	/// </summary>
	void ApplyThrotleForce()
	{
		if (!IsStunned() && !IsBangingWall)
		{
			if (carRigidbody.velocity.sqrMagnitude < FinalMaxSpeed * FinalMaxSpeed)
			{
				if (dodgingValue != 0)
				{
					throttleDirection = carTransform.right * dodgingValue * 0.5f * evasionForce;
					dodgingValue = 0;
					carRigidbody.AddForce(torqueForceMultipler * throttleDirection * Time.fixedDeltaTime, ForceMode.Impulse);
				}
				else
				{
					carRigidbody.AddForce(torqueForceMultipler * throttleDirection * Time.fixedDeltaTime);
				}
			}
		}
	}
	/// <summary>
	/// Wheeled tank form turns by physics torque. Other forms and flying types rotate the transform
	/// directly at 100 degrees per second in the sign of torqueForce, ignoring its size.
	/// torqueForce is cleared either way.
	/// </summary>
	void ApplyTorqueForce(float _fixedDeltaTime)
	{
		if (currentCarForm == CarFormEnum.Tank && !isFlyingType)
		{
			carRigidbody.AddRelativeTorque(torqueForceMultipler * torqueForce * Vector3.up
				* Time.fixedDeltaTime);	
		}
		else if (torqueForce != 0)
		{
			Quaternion _newForce = Quaternion.Euler(
			100 * Mathf.Sign(TorqueForce) * torqueForceMultipler * _fixedDeltaTime * carTransform.up);
			carTransform.rotation = carTransform.rotation * _newForce;
		}
		torqueForce = 0f;
	}
	/// <summary>
	/// Needs a front wheel down or a flying type; a transformer can veto the turn.
	/// </summary>
	bool CanTurn()
	{
		if (isFlyingType || lfWheelCollider.isGrounded || rfWheelCollider.isGrounded)
		{
			if (transformerScript != null)
			{
				return transformerScript.CanTurn();
			}
			return true;
		}
		return false;
	}
	
	public void StartEngine()
	{
		isEngineStarted = true;
	}
	/// <summary>
	/// Stops the named engine loop and replays the acceleration and engine sounds after delay.
	/// </summary>
	public void UpdateEngineSound(float delay)
	{
		SoundManager.StopLoopingClip("CarEngineSound");
		StartCoroutine(_PlayEngineSound(delay));
	}
	/// <summary>
	/// Plays the start clip now, the acceleration clip after 3.5 s, and 1.5 s later the looping
	/// engine sound, the last two for the local car only.
	/// </summary>
	public void PlayEngineSound()
	{
		SoundClipEnum engineStartClip = EngineStartSound();
		if(engineStartClip != SoundClipEnum.nosound)
		{
			SoundManager.PlayClipEnum(engineStartClip, 0f, carTransform);
		}
		StartCoroutine(_PlayEngineSound(3.5f));
	}
	IEnumerator _PlayEngineSound(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(IsMine())
		{
			SoundClipEnum engineAccelSoundClip = EngineAccelSound();
			if(engineAccelSoundClip != SoundClipEnum.nosound)
			{
				SoundManager.PlayClipEnum(engineAccelSoundClip, 0f, carAccelSoundObj.transform);
			}
			yield return new WaitForSeconds(1.5f);
			SoundClipEnum engineSound = EngineSound();
			if(engineSound != SoundClipEnum.nosound)
			{
				carEngineSoundPlayer = SoundManager.PlaySFXLoop(engineSound, 0f, "CarEngineSound");
				carEngineSoundPlayer.transform.parent = carTransform;
			}
		}
	}
	/// <summary>
	/// Waits half the delay, plays the acceleration clip and waits its length, resumes the engine
	/// loop, waits the other half, then ends the reset and starts the engine.
	/// </summary>
	IEnumerator IERestartEngine(float delay)
	{
		yield return new WaitForSeconds(delay/2);
		SoundManager.PlayClipEnum(SoundClipEnum.carAccel, 0f, carAccelSoundObj.transform);
		yield return new WaitForSeconds(SoundManager.GetClipLength(SoundClipEnum.carAccel));
		if(IsMine() && carEngineSoundPlayer != null)
		{
			AudioSource engineAudioSource = carEngineSoundPlayer.GetComponentInChildren<AudioSource>();
			if(engineAudioSource != null)
			{
				engineAudioSource.Play();
			}
		}
		yield return new WaitForSeconds(delay/2);
		IsReseting = false;
		StartEngine();
	}
	/// <summary>
	/// Builds throttleForce and the force vector that ApplyThrotleForce uses. Going forward, each
	/// step adds 10000 * max(6, FinalMaxSpeed - 29) * fixedDeltaTime minus brakeForce, clamped to 0
	/// .. MaxEngineForce - brakeForce. At FinalMaxSpeed 35 with 0.02 s steps that is 1200 a step,
	/// reaching 300000 in 250 steps, about 5 s; at 40 it is 2200. In reverse it falls by 10000 *
	/// fixedDeltaTime, down to -MaxEngineForce.
	/// </summary>
	void CalculateThrotleForce()
	{
		if (!IsStunned())
		{
			if (carRigidbody.velocity.sqrMagnitude < FinalMaxSpeed * FinalMaxSpeed && isEngineStarted)
			{
				if (!isMovingBack)
				{
					throttleForce += 10000f * Mathf.Max(6f, FinalMaxSpeed - 29) * Time.fixedDeltaTime - brakeForce;
					if (throttleForce > MaxEngineForce - brakeForce)
					{
						throttleForce = MaxEngineForce - brakeForce;
					}
					if (throttleForce < 0f)
					{
						throttleForce = 0f;
					}
				}
				else
				{
					throttleForce -= 10000f * Time.fixedDeltaTime;
					if (throttleForce < -MaxEngineForce)
					{
						throttleForce = -MaxEngineForce;
					}
				}
			}
			throttleDirection = carTransform.forward * throttleForce;
			// Flying types drop the vertical part and rescale the direction by throttleForce over
			// its horizontal length.
			if (isFlyingType && throttleDirection != Vector3.zero)
			{
				throttleDirection.y = 0f;
				throttleDirection *= throttleForce / throttleDirection.magnitude;
			}
		}
		// Sucking zones replace the push with a pull toward the centre of 10000 * max(speed, 2)
		// per unit of offset, the offset being at least 1 long; swamps set it to zero.
		if (isBeingSucked)
		{
			Vector3 pullingVector = (suckingObject.position - carTransform.position);
			if (pullingVector.magnitude < 1.0f)
			{
				pullingVector = pullingVector.normalized * 1.0f;
			}

			float pullingForce = 10000f * Mathf.Max(carRigidbody.velocity.magnitude, 2f);
			throttleDirection = pullingVector * pullingForce;
		}
		if (isCrossingSwamp)
		{
			throttleDirection = Vector3.zero;
		}
	}
	/// <summary>
	/// Straight-line guess: the current speed along the car's forward for the given seconds,
	/// ignoring turning.
	/// </summary>
	public Vector3 GetPredictedPosition(float seconds)
	{
		return carTransform.position + carRigidbody.velocity.magnitude * seconds * carTransform.forward;
	}
	/// <summary>
	/// Dying or resetting cars take no ailments. While a Transform ailment (robot form) is present,
	/// negative ailments are refused. Existing ailments of the same type take the new duration, and
	/// a new instance is added only while fewer than NumberOfStacks are present. Any stun
	/// afterwards switches off network replay control.
	/// </summary>
	public void AddAilment(Ailment ailment)
	{
		if (!IsDying && !IsReseting)
		{
			bool canAddToList = true;
			for (int i = 0; i < ailmentList.Count; i++)
			{
				if (ailmentList[i].ailmentNumber == (int) AilmentEnum.Transform)
				{
					if (ailment.IsNegativeAilment())
					{
						canAddToList = false;
					}
					break;
				}
			}
			int numberOfSameAilment = 0;
			for (int i = 0; i < ailmentList.Count; i++)
			{
				if (ailmentList[i].ailmentNumber == ailment.ailmentNumber)
				{
					numberOfSameAilment++;
					ailmentList[i].EffectDuration = ailment.EffectDuration;
				}
			}
			if (numberOfSameAilment < ailment.NumberOfStacks && canAddToList)
			{
				if (ailment.IsNegativeAilment()
					&& ownerSide == GameManager.NetworkNumber)
				{
					if (GamePresentation.voiceActorIndex == 0)
						SoundManager.PlayClipEnum(SoundClipEnum.Annoying_T, 0f, carTransform.parent);
					else
						SoundManager.PlayClipEnum(SoundClipEnum.Annoying_P, 0f, carTransform.parent);
				}
				ailmentList.Add(ailment);
				ailment.unit = this;
				ailment.OnAddAilment();
			}
			else
			{
				ailment = null;
			}
		}
		if (IsStunned()
			&&  DoesNetworkControlAllowed == true )
		{
			DoesNetworkControlAllowed = false;
		}
	}
	public void RemoveAilment(Ailment ailment)
	{
		ailmentList.Remove(ailment);
		ailment.OnRemoveAilment();
	}
	IEnumerator IERestoreCameraAfterDodge()
	{
		yield return new WaitForSeconds(0.2f);
		CameraControl.SetFollowTransform(carTransform);
	}
	
	public bool ContainsAilment(AilmentEnum ailmentType)
	{
		for (int i = 0; i < ailmentList.Count; i++)
		{
			if (ailmentList[i].ailmentNumber == (int) ailmentType)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Wider than IsStunned: Soaked and Eletric also count, which pauses the stuck reset in Update.
	/// </summary>
	public bool IsLostControl()
	{
		if (ailmentList.Count > 0)
		{
			for (int i = 0; i < ailmentList.Count; i++)
			{
				if (ailmentList[i].ailmentNumber == (int) AilmentEnum.Soaked ||
					ailmentList[i].ailmentNumber == (int)AilmentEnum.Knocked ||
					ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun ||
					ailmentList[i].ailmentNumber == (int)AilmentEnum.Eletric)
				{
					return true;
				}
			}
		}
		return false;
	}
	public bool IsHammered()
	{
		return isHammered;
	}
	/// <summary>
	/// Stun or Knocked stops throttle and network replay.
	/// </summary>
	public bool IsStunned()
	{
		if (ailmentList.Count > 0)
		{
			for (int i = 0; i < ailmentList.Count; i++)
			{
				if (ailmentList[i].ailmentNumber == (int) AilmentEnum.Stun ||
					ailmentList[i].ailmentNumber == (int) AilmentEnum.Knocked)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Force is scaled by mass, so the same value gives every car the same acceleration.
	/// </summary>
	public void Knock(float force, Vector3 direction)
	{
		carRigidbody.AddForce(direction.normalized * carRigidbody.mass * force);
	}
	public void KnockUp(float force)
	{
		carRigidbody.AddForce(Vector3.up * carRigidbody.mass * force);
	}
	public void KnockDown(float force)
	{
		carRigidbody.AddForce(Vector3.down * carRigidbody.mass * force);
	}

	/// <summary>
	/// World muzzle point by key carNumber * 100 + carUpgrade: car 1 upgrade 2 (102) fires from 0.8
	/// up and 3 forward of the car. Car 1 upgrade 0 and car 4 upgrades 0 to 3 use the turret
	/// instead, and unlisted keys use the 102 offset.
	/// </summary>
	public Vector3 GetLocalAmmunitionPos()
	{
		switch (carNumber * 100 + carUpgrade)
		{
			case (1 * 100 + 0):
				return (turretTransform.position + 1f * turretTransform.forward);
			case (1 * 100 + 1):
				return (carTransform.position + 0.8f * carTransform.up + 2.2f * carTransform.forward);
			case (1 * 100 + 2):
				return (carTransform.position + 0.8f * carTransform.up + 3.0f * carTransform.forward);
			case (1 * 100 + 3):
				return (carTransform.position + 0.8f * carTransform.up + 1.5f * carTransform.forward);
			case (1 * 100 + 4):
				return (carTransform.position + 0.7f * carTransform.up + 1.8f * carTransform.forward);
				
				
			case (3 * 100 + 0):
				return (carTransform.position + 0.2f * carTransform.right + 0.78f * carTransform.up
					+ 0.82f * carTransform.forward);
			case (3 * 100 + 1):
				return (carTransform.position + 0.5f * carTransform.up + 1f * carTransform.forward);
			case (3 * 100 + 2):
				return (carTransform.position + 1.1f * carTransform.up + 0.8f * carTransform.forward);
			case (3 * 100 + 3):
				return (carTransform.position + 0.3f * carTransform.right + 1.2f * carTransform.up
					+ 0.6f * carTransform.forward);
				
			case (4 * 100 + 0):
				return turretTransform.position + 3f * turretTransform.up;
			case (4 * 100 + 1):
				return turretTransform.position + 3f * turretTransform.up;
			case (4 * 100 + 2):
				return turretTransform.position + 3f * turretTransform.up;
			case (4 * 100 + 3):
				return turretTransform.position + 3f * turretTransform.up;
			default:
				return (carTransform.position + 0.8f * carTransform.up + 3.0f * carTransform.forward);
		}
	}
	public void LearnSkill(int skillNumber)
	{
		Skill learnedSkill = new Skill(skillNumber, this);
		LearnedSkill.Add(learnedSkill);
	}
	public void UseSkill(Skill skillToUse)
	{
		UseSkill(skillToUse, GetAppropriateSkillForm());
	}
	public void UseSkill(Skill skillToUse, SkillForm _skillForm)
	{
		UseSkill(skillToUse, _skillForm, 0);
	}
	/// <summary>
	/// A connected owner uses the running LastestAmmoID and broadcasts the use, except for homing
	/// shots and the Normal Death skill. IDs step by 10, and an error is logged at (NetworkNumber +
	/// 2) * 10000, such as 30000 for number 1. Other callers pass the ID they received. Mana is
	/// then spent, and the used form is removed so the next form, or Normal, is selected.
	/// </summary>
	public void UseSkill(Skill skillToUse, SkillForm _skillForm, int ammoUniqueID)
	{
		isUseSkill = true;
		skillToUse.CurrentForm = _skillForm;
		if (NetworkControllerManager.HaveConnected() && _networkView.isMine)
		{
			GameModel.Invoke(skillToUse, GameModel.LastestAmmoID);
			if (_skillForm != SkillForm.Homing && !(_skillForm == SkillForm.Normal && skillToUse.skillNumber == (int)SkillEnum.Death))
			{
				NetworkControllerManager.UseSkillCar(_skillForm, GameModel.LastestAmmoID, _networkView.viewID);
			}

			GameModel.LastestAmmoID += 10;
			if (GameModel.LastestAmmoID >= (GameManager.NetworkNumber + 2) * 10000)
			{
				Debug.LogError("Exceed LastestAmmoID, this will cause duplicate ID");
			}
		}
		else
		{
			GameModel.Invoke(skillToUse, ammoUniqueID);
		}
		CostMana(skillToUse.ManaCost);
		if (CurrentSkillForm != SkillForm.Normal)
		{
			if (indexSkillForm > -1)
			{
				SkillFormList.RemoveAt(indexSkillForm);	
			}
			if (SkillFormList.Count > 0)
			{
				CurrentSkillForm = SkillFormList[0];
				indexSkillForm = 0;
			}
			else
			{
				CurrentSkillForm = SkillForm.Normal;
				indexSkillForm = -1;
			}
			// For the player car, only the first of Drop, Homing and Global missing from the list
			// has its button hidden.
			if (this == GameModel.PlayerCar)
			{
				if (!GameModel.PlayerCar.SkillFormList.Contains(SkillForm.Drop))
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Drop, false);
				}
				else if (!GameModel.PlayerCar.SkillFormList.Contains(SkillForm.Homing))
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Homing, false);
				}
				else if (!GameModel.PlayerCar.SkillFormList.Contains(SkillForm.Global))
				{
					GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Global, false);
				}
			}
		}
		timeSinceLastBattle = 0;
	}
	/// <summary>
	/// Ignored in tutorials and after finishing. Robot form takes a third, the protected first-time
	/// player cannot fall below 10 percent, and side 0 takes (7 + difficulty) tenths: a 30 hit on a
	/// robot at difficulty 1 becomes 10, then 8. Health is sent to peers, the texture turns dirty
	/// at a third of MaxHealth, and at zero the car dies once.
	/// </summary>
	public void InflictDamage(float amount)
	{
		if (InGameTutorialManager.IsTutorial() || IsFinished) return;

		timeSinceLastBattle = 0;

		if (currentCarForm == CarFormEnum.Robot)
		{
			amount /= 3;
		}
		if (!canGetBelow10PercentHP)
		{
			float minHP = MaxHealth * 10 / 100;
			amount = Mathf.Min(amount, _currentHealth - minHP);
		}
		if (ownerSide == 0)
		{
			amount = amount * (7 + GameManager.Difficulty) / 10;
		}
		if (amount > 0)
		{
			_currentHealth -= amount;
			if (NetworkControllerManager.HaveConnected())
			{
				NetworkControllerManager.UpdateHealthOnClient((int)_currentHealth, _networkView.viewID);
			}
			if (!IsDirtyTex && _currentHealth <= MaxHealth / 3f)
			{
				ChangeDirtyTex();
				if (NetworkControllerManager.HaveConnected())
				{
					NetworkControllerManager.ChangeDirtyTexOnClient(_networkView.viewID);
				}
			}
			if(GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH && lastAttacker != null)
			{
				carController.OnBeingAttacked(lastAttacker, (int) amount);
			}
			if (_currentHealth <= 0f)
			{
				_currentHealth = 0;
				if (!_isDying && !GameModel.ResultCar.Contains(this))
				{
					Die((int)GameModel.MatchTime, true);
				}				
			}
		}
	}
	/// <summary>
	/// Clamped to MaxHealth; side 0 also gets a sound and a notification.
	/// </summary>
	public void Heal(float amount)
	{
		CurrentHealth += amount;
		if (CurrentHealth > MaxHealth)
		{
			CurrentHealth = MaxHealth;
		}
		if (ownerSide == 0)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.healspell1);
			GamePresentation.staticScript.AddNotifications("Heal " + amount + " HP", false, Color.green, true);
		}
	}
	/// <summary>
	/// Loads the damaged texture once, trying two path forms, and applies it to every renderer.
	/// </summary>
	public void ChangeDirtyTex()
	{
		for (int i = 0; i < carRenderers.Length; i++)
		{
			if (dirtyTexture == null)
			{
				dirtyTexture = Resources.Load(string.Format("TankTextures/tank{0:00}{1:00}tex_destroy-",
					carNumber, carUpgrade)) as Texture;
				if (dirtyTexture == null)	//In case old texture are not find
				{
					dirtyTexture = Resources.Load(string.Format("TankTextures/tank{0:00}{1:00}tex_destroy",
						carNumber, carUpgrade)) as Texture;
				}
				carRenderers[i].material.mainTexture = dirtyTexture;
			}
			else
				carRenderers[i].material.mainTexture = dirtyTexture;
		}
		IsDirtyTex = true;
	}
	/// <summary>
	/// Untags the car so Car-tag checks, such as the reset spot search and car collisions, skip it;
	/// it also clears the kill streak, removes the car from the living lists and plays effects. It
	/// then burns for 2 s and ends the race for the AI when the offline player dies in race mode.
	/// Peers are told only when haveSendMultiplay, so received deaths are not sent again. Finally
	/// it clears ailments, marks the minimap and moves the camera.
	/// </summary>
	public void Die(int _matchTime, bool haveSendMultiplay)
	{
		if (IsFinished)
		{
			return;
		}
		tag = "Untagged";
		FinishTime = _matchTime;
		killingStreak = 0;
		GameModel.OnCarDie(this, lastAttacker);
		if (GameModel.LivingAICars.Contains(this))
		{
			GameModel.RemoveAICar(this);
		}
		else if (GameModel.LivingNetworkCars.Contains(this))
		{
			GameModel.RemoveNetworkCar(this);
		}
		if (lastAttacker != null && lastAttacker == GameModel.PlayerCar)
		{
			if (GamePresentation.voiceActorIndex == 0)
				SoundManager.PlayClipEnum(SoundClipEnum.Serveyourightforgettinginmyway_T, 0f, GameModel.PlayerCar.carTransform);
			else
				SoundManager.PlayClipEnum(SoundClipEnum.Serveyourightforgettinginmyway_P, 0f, GameModel.PlayerCar.carTransform);
		}
		if (ownerSide == GameManager.NetworkNumber)
		{
			GamePresentation.staticScript.AddNotifications("YOU ARE DEAD", false, Color.red);
			EffectManager.ShowEffect(GraphicalEffect.Burn, carTransform.position, 2f);
			EffectManager.ShowEffect(GraphicalEffect.HugeExplosion, carTransform.position, 2f);
		}
		burnOutCountdown = 2f;
		IsDying = true;
		CheckAchivementDeathOnSky();
		EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, carTransform.position + Vector3.up * 0.5f, 3f);
		if (ownerSide == GameManager.NetworkNumber)
		{
			if (GamePresentation.voiceActorIndex == 0)
				SoundManager.PlayClipEnum(SoundClipEnum.Illhavemyvengeance_T, 2f, carTransform);
			else
				SoundManager.PlayClipEnum(SoundClipEnum.Illhavemyvengeance_P, 2f, carTransform);
		}

		if (HaveGun)
		{
			EndGunShot();
		}
		if (!NetworkControllerManager.HaveConnected() && ownerSide == 0)
		{
			if (GameModel.CurrentGameMode == GAME_MODE.RACE)
			{
				EndGameForAI();
			}
		}
		else if (NetworkControllerManager.HaveConnected() && haveSendMultiplay)
		{
			NetworkControllerManager.DieCar(_matchTime, _networkView.viewID);
		}

		for (int i = ailmentList.Count - 1; i >=0; i--)
		{
			RemoveAilment(ailmentList[i]);
		}
		CreateMiniMapDieSign();
		CheckChangeCameraToAliveCar();
		GameManager.CurrentMapStar = 0;
	}
	public void CheckChangeCameraToAliveCar()
	{
		CheckChangeCameraToAliveCar(false);
	}
	/// <summary>
	/// In multiplayer or deathmatch, when the camera follows this car, has no target, or
	/// forceChange is set, it stops following and queues the first living other network car, plus
	/// AI cars in deathmatch.
	/// </summary>
	public void CheckChangeCameraToAliveCar(bool forceChange)
	{
		bool shouldChooseNewViewTarget = false;
		var currentTarget = CameraControl.GetCameraFollowTarget();
		if (currentTarget != null && currentTarget == this.transform || forceChange)
		{
			shouldChooseNewViewTarget = true;
		}
		if (GameManager.IsMultiplay || GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
		{
			if (shouldChooseNewViewTarget || currentTarget == null)
			{
				List<Car> candidateViewCars = new List<Car>(GameModel.LivingNetworkCars);
				if(GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
				{
					candidateViewCars.AddRange(GameModel.LivingAICars);
				}
				CameraControl.StopFollowFunction();
				if (candidateViewCars.Count > 0)
				{
					for (int i = 0; i < candidateViewCars.Count; i++)
					{
						Car carScript = candidateViewCars[i];
						if (carScript != null && carScript.transform != this.transform 
							&& !carScript.IsDied & !carScript.IsDying)
						{
							StartCoroutine(IESetChangeCameraWhenCarDie(carScript));
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Waits 10 s in race mode or 2 s in deathmatch, gives up if the player is alive again, picks
	/// again if the chosen car has died, then follows it.
	/// </summary>
	IEnumerator IESetChangeCameraWhenCarDie(Car car)
	{
		if (GameModel.CurrentGameMode != GAME_MODE.DEATHMATCH)
		{
			yield return new WaitForSeconds(10f);
		}
		else
		{
			yield return new WaitForSeconds(2f);
		}

		if (!GameModel.PlayerCar.IsDied && !GameModel.PlayerCar.IsDying)
		{
			yield break;
		}
		if (car.IsDied || car.IsDying)
		{
			CheckChangeCameraToAliveCar(true);
			yield break;
		}
		if (!GameModel.IsEndMatch())
		{
			GamePresentation.IsViewingOtherPlayer = true;
		}
		CameraControl.SetFollowTransform(car.carTransform, true);
		if (car.carTransform != GameModel.PlayerCar)
		{
			CameraControl.ChangeToViewOtherMode();
		}
		else
		{
			CameraControl.ChangeToViewPlayerMode();
		}
	}

	/// <summary>
	/// Restores tag, health and clean texture, moves to the spawn point furthest from living cars,
	/// and re-registers: network players and AI rejoin their lists, and the local player leaves
	/// DeadCars and gets the camera back.
	/// </summary>
	void Respawn()
	{
		IsDying = false;
		IsDied = false;
		tag = "Car";

		Heal(MaxHealth);
		for (int i = 0; i < carRenderers.Length; i++)
		{
			carRenderers[i].material.mainTexture = fullHPTexture;
		}
		List<Car> candidateRespawnList = new List<Car>(GameModel.LivingAICars);
		candidateRespawnList.AddRange(GameModel.LivingNetworkCars);
		Transform spawnPoint = TrackManager.GetFurthestSpawnPoint(candidateRespawnList);
		carTransform.position = spawnPoint.position;
		carTransform.forward = spawnPoint.forward;
		
		if (isNetworkPlayer)
		{
			GamePresentation.staticScript.AddNotifications(DisplayDriverName + " has been respawned", true);
			GameModel.AddNetworkCar(this);
		}
		else if (ownerSide != GameManager.NetworkNumber)
		{
			GamePresentation.staticScript.AddNotifications(DisplayDriverName + " has been respawned", true);
			GameModel.AddAICar(this);
		}
		else if (ownerSide == GameManager.NetworkNumber)
		{
			GameModel.DeadCars.Remove(this);
			Debug.Log("Respawn " + ownerSide + " " + GameManager.NetworkNumber);
			CameraControl.SetFollowTransform(carTransform, true);
			
			GamePresentation.IsViewingOtherPlayer = false;
			CameraControl.ChangeToViewPlayerMode();
			GamePresentation.staticScript.AddNotifications("YOU HAVE BEEN RESPAWNED", true, true);
		}
	}

	/// <summary>
	/// Parks the car 100 units below the origin for 15 s; it is marked dead so the fall reset in
	/// Update leaves it there.
	/// </summary>
	void WaitToRespawn()
	{
		respawnCountdown = 15f;
		carTransform.position = -100 * Vector3.up;

		IsDied = true;
	}
	/// <summary>
	/// Race death: destroyed texture, wheel presentations removed, then this component is disabled,
	/// which stops its Update and FixedUpdate.
	/// </summary>
	void LeaveCorpse()
	{
		for (int i = 0; i < carRenderers.Length; i++)
		{
			carRenderers[i].material.mainTexture = Resources.Load(Common.destroyedTexturesPath[carNumber]) as Texture;
		}
		WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
		for(int i = 0; i < allWheelPres.Length; i++)
		{
			Destroy(allWheelPres[i]);
		}
		IsDied = true;
		isFireGun = false;
		if(IsMine() && GameManager.CurrentVersion > 102)
		{
			GameManager.StopSoundBG();
			SoundManager.PlayClipLoop(SoundClipEnum.finish_die, 0f , "finish_die");
		}
		this.enabled = false;
	}
	public void RotateTurret(float degree)
	{
		turretTransform.RotateAround(turretTransform.position, carTransform.up, degree);
	}
	public void RevertTurret()
	{
		float turretToCarAngle = Vector3.Angle(turretTransform.forward, carTransform.forward);
		if(turretToCarAngle > 1f)
		{
			isRevertingTurret = true;
		}
	}
	/// <summary>
	/// Turns the turret at 60 degrees per second toward the hull's forward, on the side given by
	/// AngleDir, until it is within 1 degree.
	/// </summary>
	void Reverting(float deltaTime)
	{
		float turretToCarAngle = Vector3.Angle(turretTransform.forward, carTransform.forward);
		if(turretToCarAngle <= 1f)
		{
			isRevertingTurret = false;
			return;
		}
		Debug.DrawRay(turretTransform.position, 10f * turretTransform.forward, Color.blue);
		Debug.DrawRay(turretTransform.position, 10f * turretTransform.up, Color.green);
		Debug.DrawRay(turretTransform.position, 10f * turretTransform.right, Color.red);
		float rotatingAngle = LeftRightTest.AngleDir(turretTransform.forward, carTransform.forward, carTransform.up);
		if(rotatingAngle > 0f)
		{
			RotateTurret(60f * deltaTime);
		}
		else
		{
			RotateTurret(-60f * deltaTime);
		}
	}

	/// <summary>
	/// Every ranked car other than this one that has neither finished nor died gets a predicted
	/// finish.
	/// </summary>
	void EndGameForAI()
	{
		for (int i = 0; i < GameModel.RankCars.Count; i++)
		{
			if (GameModel.RankCars[i] != this && !GameModel.ResultCar.Contains(GameModel.RankCars[i]) && !GameModel.DeadCars.Contains(GameModel.RankCars[i]))
			{
				GameModel.RankCars[i].FinishMatchAI((int)GameModel.MatchTime);
			}
		}
	}
	/// <summary>
	/// Credits this car as attacker, applies the damage, and announces a kill. The local killer
	/// counts the kill by the shot's own ammo type when the object has one, else by the given type.
	/// In race mode, killing NumberOfCarPerMatch - 1 cars triggers OnDestroyAll.
	/// </summary>
	public void OnTargetHit(Car hittedTarget, float _damage, GameObject ammunitionObj, BaseAmmunition.TypeAmmo typeAmmunition)
	{
		if (!hittedTarget._isDied && !hittedTarget.IsDying)
		{
			float damageAmount = _damage;
			if(hittedTarget != this)
			{
				hittedTarget.lastAttacker = this;
			}
			if(hittedTarget.isTransformer && EventManager.IsPlayingInEvent && !IsMine())
			{
				damageAmount *= (100-EventManager.CurrentEvent.nonTransformerDamageReducePercent)/100;
			}
			hittedTarget.InflictDamage(damageAmount);
			
			if (hittedTarget.IsDied || hittedTarget.IsDying)
			{
				if (this == GameModel.PlayerCar)
				{
					GamePresentation.staticScript.AddNotifications("You have teared " + hittedTarget.DisplayDriverName + " apart", true);
				}
				else
				{
					GamePresentation.staticScript.AddNotifications(DisplayDriverName + " have teared " + hittedTarget.DisplayDriverName + " apart", true);
				}
				if (IsMine())
				{
					if (ammunitionObj != null)
					{
						var ammuntion = ammunitionObj.GetComponent<BaseAmmunition>();
						if (ammuntion != null)
						{
							ProcessKilledEnemy(ammuntion.TypeAmmunition);
						}
						else
						{
							ProcessKilledEnemy(typeAmmunition);
						}
					}
					else
					{
						ProcessKilledEnemy(typeAmmunition);
					}
					if(killedNo >= GameManager.NumberOfCarPerMatch - 1
						&& GameModel.CurrentGameMode == GAME_MODE.RACE)
					{
						GameModel.OnDestroyAll();
					}
				}
			}
		}
	}
	public void OnTargetHit(Car hittedTarget, float _damage, BaseAmmunition.TypeAmmo typeAmmunition)
	{
		OnTargetHit(hittedTarget, _damage, null, typeAmmunition);
	}
	/// <summary>
	/// Each kill scores 5, plus 5 from a streak of 3, plus 1 for each kill past 3: a streak of 5
	/// gives 5 + 5 + 2 = 12. When the streak label shows, the score label waits 3 s.
	/// </summary>
	void OnKilledAnEnemy()
	{
		killedNo++;
		killingStreak++;
		if (KillingStreak >= 2)
		{
			GameModel.OnKillStreak(this);
		}
		int scoreGain = 5;
		if (killingStreak >= 3)
		{
			PunchLine("STREAK " + killingStreak, 0f);
			scoreGain += 5;
		}
		for (int i = killingStreak - 3; i > 0; i--)
		{
			scoreGain += 1;
		}
		deathmathScore += scoreGain;
		if (IsMine())
		{
			if (killingStreak >= 3)
			{
				PunchLine("SCORE + " + scoreGain, 3f);
			}
			else
			{
				PunchLine("SCORE + " + scoreGain, 0f);
			}
		}
		
		GameModel.UpdateRankCars();

		if (GameManager.IsMultiplay && GameManager.IsDeathMap)
		{
			NetworkControllerManager.UpdateScore(_networkView.viewID, deathmathScore);
			NetworkControllerManager.CurrentRoomInfo.deathmatchScore = deathmathScore;
			NetworkControllerManager.CurrentRoomInfo.deathmatchStreak = killingStreak;
		}
	}
	int killedNo;
	int deathmathScore;
	public int KilledNo
	{
		get { return killedNo; }
		set { killedNo = value; }
	}
	public int DeathmathScore
	{
		get { return deathmathScore; }
		set { deathmathScore = value; }
	}
	int killingStreak;

	public int KillingStreak
	{
		get { return killingStreak; }
		set { killingStreak = value; }
	}
	/// <summary>
	/// Not clamped; the next RestoreMana brings it back within 0..MaxMana.
	/// </summary>
	public void CostMana(float manaCost)
	{
		_currentMana -= manaCost;
	}
	/// <summary>
	/// Regenerates one mana per second.
	/// </summary>
	void RegenerateMana(float duration)
	{
		float amount = 1f * duration;
		RestoreMana(amount);
	}
	void RegenerateTransformEnergy(float duration)
	{
		currentTransformEnergy += Time.deltaTime;
		if (currentTransformEnergy >= maxTransformEnergy)
		{
			TransformToRobot();
		}
	}
	public void RestoreMana(float amount)
	{
		_currentMana = _currentMana + amount;
		if (_currentMana > MaxMana)
		{
			_currentMana = MaxMana;
		}
		if (_currentMana < 0)
		{
			_currentMana = 0;
		}
	}
	/// <summary>
	/// Starting a lottery while one is running keeps the earlier destination; either way a new
	/// IELottoring coroutine starts.
	/// </summary>
	public void RandomizeSkillForm(SkillForm _skillForm)
	{
		if (!isLottoringForm)
		{
			isLottoringForm = true;
		}
		else
		{
			_skillForm = destinateSkillForm;
		}
		isSkillChangedForm = true;
		destinateSkillForm = _skillForm;
		StartCoroutine(IELottoring(destinateSkillForm));
	}
	/// <summary>
	/// Counts of Global results and of random boxes taken, used for the catch-up chance in
	/// GetRandomizeSkillForm.
	/// </summary>
	int globalGotTimes = 0;
	int totalRandomBoxGotten = 0;
	/// <summary>
	/// globalChance starts at 20 and becomes 40 when Global has come up in less than 20 percent of
	/// random boxes so far, counting one more. It gains 5 per rank after first and 10 unless the
	/// side is 1, and is 0 while Global is held. A roll under 40, while level with or ahead of the
	/// player's checkpoint and without Drop, gives Drop; under 100 - globalChance without Homing
	/// gives Homing; otherwise Global. First box at rank 3, side 0: chance 40, so a roll of 50
	/// gives Homing and 70 gives Global.
	/// </summary>
	public SkillForm GetRandomizeSkillForm()
	{
		totalRandomBoxGotten++;
		int globalChance = 20;
		if ((globalGotTimes + 1) * 100 / totalRandomBoxGotten < globalChance)
		{
			globalChance = 40;
		}
		globalChance += (currentRank - 1) * 5;
		if (ownerSide != 1)
		{
			globalChance += 10;
		}
		if (SkillFormList.Contains(SkillForm.Global))
		{
			globalChance = 0;
		}
		int luckyNumber = UnityEngine.Random.Range(0, 100);

		if (luckyNumber < 40 && 
			CurrentCheckPointTranform.OfficialIndex >= GameModel.PlayerCar.CurrentCheckPointTranform.OfficialIndex
			&& !SkillFormList.Contains(SkillForm.Drop))
		{
			return SkillForm.Drop;
		}
		else if (luckyNumber < 100 - globalChance && !SkillFormList.Contains(SkillForm.Homing))
		{
			return SkillForm.Homing;
		}
		else
		{
			globalGotTimes++;
			return SkillForm.Global;
		}
	}
	/// <summary>
	/// Stops a running lottery at its next step, before it adds a form.
	/// </summary>
	public void LockForm()
	{
		isLottoringForm = false;
		lottoingSkillForm = destinateSkillForm;
		isSkillChangedForm = false;
	}

	/// <summary>
	/// Cycles Drop, Homing, Global eight times at 0.1 s each, then steps on to the destination,
	/// adds it, selects it if nothing is selected and shows its button. Clearing isLottoringForm
	/// ends it early with nothing added.
	/// </summary>
	IEnumerator IELottoring(SkillForm destinatedForm)
	{
		lottoingSkillForm = SkillForm.Drop;
		for (int i = 0; i < 8; i++)
		{
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm)
			{
				yield break;
			}
			lottoingSkillForm = SkillForm.Homing;
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm)
			{
				yield break;
			}
			lottoingSkillForm = SkillForm.Global;
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm)
			{
				yield break;
			}
			lottoingSkillForm = SkillForm.Drop;
		}
		if (destinatedForm != SkillForm.Drop)
		{
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm)
			{
				yield break;
			}
			lottoingSkillForm = SkillForm.Homing;

			if (destinatedForm != SkillForm.Homing)
			{
				yield return new WaitForSeconds(0.1f);
				if (!isLottoringForm)
				{
					yield break;
				}
				lottoingSkillForm = SkillForm.Global;
			}
		}
		lottoingSkillForm = destinatedForm;
		SkillFormList.Add(destinatedForm);
		if (CurrentSkillForm == SkillForm.Normal)
		{
			CurrentSkillForm = SkillFormList[0];
			indexSkillForm = 0;
		}
		GamePresentation.staticScript.HaveDrawModifierButton(destinatedForm, true);
		isLottoringForm = false;
		isSkillChangedForm = false;
	}

	/// <summary>
	/// Reacts by what was hit. Other cars push this car back by half its throttle, scaled by 140 /
	/// mass, when they are within 45 degrees ahead or are car 1; cars 1 and 4/2 skip the push.
	/// Walls on layer 10 cut throttle and remove speed boosts. Trash, stones, wooden piles, clubs
	/// and trees add their own pushes, squashes or resets, and most hits play a crash sound near
	/// the player.
	/// </summary>
	public void OnCollisionEnter(Collision hit)
	{
		if (hit.contacts.Length > 0)
		{
			if (OnCollionEnterEventHandler != null)
			{
				OnCollionEnterEventHandler(hit);
			}
			if (hit.gameObject.tag == "Car")
			{
				hittedTrashCarTransform = hit.transform.root;
				int hitWheelCarNumber = hittedTrashCarTransform.GetComponentInChildren<Car>().carNumber;
				
				if (Vector3.Angle(carTransform.forward, hittedTrashCarTransform.position - carTransform.position) <= 45 ||
					hitWheelCarNumber == 1)
				{
					Vector3 pushVector = hittedTrashCarTransform.position - carTransform.position;
					Vector3 addingForce = -throttleForce/2 * pushVector.normalized;

					addingForce *= 140 / carRigidbody.mass;
					if (carNumber != 1)
					{
						if (carNumber != 4 || carUpgrade != 2)
						{
							if (hitWheelCarNumber != 1)
							{
								if (PhotonNetwork.room == null || _networkView.isMine)
								{
									carRigidbody.AddForceAtPosition(addingForce, hit.contacts[0].point);
								}
							}
							else
							{
								addingForce = -throttleForce / 2 * (hittedTrashCarTransform.position - hit.contacts[0].point).normalized;
								if (PhotonNetwork.room == null || _networkView.isMine)
								{
									carRigidbody.AddForceAtPosition((CurrentSpeed / 20) * addingForce, hit.contacts[0].point);
								}
							}
						}
					}

				}
				if(GameModel.PlayerCar != null)
					if ((hit.gameObject.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude <= 2500f)
					{
						// Head-on cars cancel their forwards, so |f1 + f2| is near 0 and the
						// volume near 2; cars facing the same way sum to 2 and hit the 0.1 floor.
						float volume = Mathf.Max(0.1f, 2f - (carTransform.forward + hittedTrashCarTransform.forward).magnitude);
						SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, hit.gameObject.transform, volume);
					}
			}
			else if (hit.gameObject.layer == 10)
			{		
				float hitAngle = Vector3.Angle(carTransform.forward, hit.contacts[0].normal);
				// Throttle keeps 1 - cos of the angle to the contact normal: at 90 degrees it is
				// unchanged, and at 60 it halves.
				throttleForce = throttleForce - throttleForce * Mathf.Cos(hitAngle * Mathf.Deg2Rad);
				

				for (int i = ailmentList.Count - 1; i >= 0; i--)
				{
					if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Speed)
					{
						RemoveAilment(ailmentList[i]);
					}
				}
				if (hitAngle > 45 && CurrentSpeed > 20)
				{
					var effect = EffectManager.ShowEffect(GraphicalEffect.Sparks, hit.contacts[0].point, 0.5f);
					effect.transform.forward = carTransform.position - hit.contacts[0].point;
				}

				if (GameModel.PlayerCar != null)
					if ((hit.contacts[0].point - GameModel.PlayerCar.carTransform.position).sqrMagnitude <= 2500f)
					{
						// Crash volume is speed over FinalMaxSpeed when within 60 degrees of the
						// normal either way and above 20, otherwise 0.
						float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
							Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
						float volumeMultiplier = 0f;
						if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
						{
							volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
						}
						PlayCarCrashSound(volumeMultiplier);
					}
			}
			else if (hit.gameObject.tag == "Trash")
			{
				hittedTrashCarTransform = hit.transform.root;
				Vector3 pushVector = hittedTrashCarTransform.position - carTransform.position;
				if (PhotonNetwork.room == null || _networkView.isMine)
				{
					carRigidbody.AddForceAtPosition(-throttleForce / 4 * pushVector.normalized, hit.contacts[0].point);
				}

				float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
					Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volumeMultiplier = 0f;
				if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
				{
					volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
				}
				PlayCarCrashSound(volumeMultiplier);
			}
			else if (hit.gameObject.tag == "OilBarrel")
			{
				SoundManager.PlayClipEnum(SoundClipEnum.bounce, 0f, carTransform);
			}
			else if (hit.gameObject.tag == "Stone")
			{
				if (!NetworkControllerManager.HaveConnected()
				|| (NetworkControllerManager.HaveConnected() && IsMyNetwork()))
				{
					bool isHammerDown = false;
					Vector3 hitStoneToEnemyCar = hit.contacts[0].point - hit.transform.position;
					hitStoneToEnemyCar.y = 0;
					// Only a stone moving toward the contact point (under 90 degrees) squashes the
					// car; peers are told whether it did.
					float stoneHitToCarAngle = Vector3.Angle(hit.gameObject.rigidbody.velocity, hitStoneToEnemyCar);
					if (stoneHitToCarAngle < 90f && !IsHammered())	
					{
						HammerDown(4f);
						isHammerDown = true;
					}

					float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
						Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
					float volumeMultiplier = 0f;
					if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
					{
						volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
					}
					PlayCarCrashSound(volumeMultiplier);
					if (NetworkControllerManager.HaveConnected() && IsMyNetwork())
					{
						NetworkControllerManager.HammerStoneCar(isHammerDown, _networkView.viewID);
					}
				}
			}
			else if (hit.gameObject.tag == "WoodenPile")
			{
				float angle = Vector3.Angle(carTransform.forward, hit.contacts[0].normal);
				// Side hits between 45 and 135 degrees slip the car, push it along the pile's
				// forward, and reset it after 0.5 s.
				if (angle > 45 && angle < 135)
				{
					StartCoroutine(IECollisionWoodenPile(hit.transform.forward));
				}

				float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
					Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volumeMultiplier = 0f;
				if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
				{
					volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
				}
				PlayCarCrashSound(volumeMultiplier);
			}
			else if (hit.gameObject.tag == "Club")
			{
				Vector3 fromClubToCar = carTransform.position - hit.transform.position;
				fromClubToCar.y = 0;
				Vector3 directionOfSwing = hit.transform.GetComponent<Club>().LastMovement;
				float angle = Vector3.Angle(fromClubToCar, directionOfSwing);
				// Impulse of 3000 along the swing, scaled by the cosine of the angle, so a car
				// straight in the swing's path gets the full push.
				if (angle < 90)
				{
					if (PhotonNetwork.room == null || _networkView.isMine)
					{
						carRigidbody.AddForce(3000f * directionOfSwing * Mathf.Cos(angle * Mathf.Deg2Rad), ForceMode.Impulse);
					}
				}
				float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
					Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volumeMultiplier = 0f;
				if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
				{
					volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
				}
				PlayCarCrashSound(volumeMultiplier);
			}

			if (hit.gameObject.tag == "Tree")
			{
				if (!IsHammered())
				{
					// A falling tree squashes the car when the contact normal is within 10 degrees
					// of the tree's forward and the tree moves faster than about 2.2 (sqrMagnitude
					// 5).
					float angle = Vector3.Angle(hit.transform.forward, hit.contacts[0].normal);
					if (angle < 10)
					{
						if (hit.transform.rigidbody.velocity.sqrMagnitude > 5f)
						{
							HammerDown(4f);
						}
					}
				}
				float angelCarSpeedNormal = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward),
					Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volumeMultiplier = 0f;
				if (angelCarSpeedNormal < 60 && CurrentSpeed > 20)
				{
					volumeMultiplier = CurrentSpeed / FinalMaxSpeed;
				}
				PlayCarCrashSound(volumeMultiplier);
			}
		}
	}
	public void OnCollisionExit(Collision hit)
	{
		if(OnCollionExitEventHandler != null)
		{
			OnCollionExitEventHandler(hit);
		}
	}
	IEnumerator IECollisionWoodenPile(Vector3 _directionAddForce)
	{
		Ailment slipAilment = new Ailment((int)AilmentEnum.Handling);
		slipAilment.EffectDuration = 1f;
		slipAilment.PowerParameters.Add(15000f);
		AddAilment(slipAilment);
		if (PhotonNetwork.room == null || _networkView.isMine)
		{
			carRigidbody.AddForce(_directionAddForce * 1000000f);
		}
		yield return new WaitForSeconds(0.5f);
		if (!NetworkControllerManager.HaveConnected()
			|| (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		{
			ResetCar(1);
		}
	}
	/// <summary>
	/// Side-based: offline side 0, and when connected the side equal to GameManager.NetworkNumber.
	/// IsMyNetwork asks the Photon view instead, so a car can be simulated here while IsMine is
	/// false.
	/// </summary>
	public bool IsMine()
	{
		if(!NetworkControllerManager.HaveConnected() && ownerSide == 0)
		{
			return true;
		}
		else if(NetworkControllerManager.HaveConnected() && ownerSide == GameManager.NetworkNumber)
		{
			return true;
		}

		return false;
	}
	public bool IsMyNetwork()
	{
		if(!GameManager.IsMultiplay)
		{
			return true;
		}
		return _networkView.isMine;
	}
	/// <summary>
	/// Multiplayer AI owned by another peer: the view is not mine and the side is at or past
	/// NumberOfPlayers.
	/// </summary>
	public bool IsAIOnNetwork()
	{
		if(!GameManager.IsMultiplay)
		{
			return false;
		}
		if(IsMyNetwork())
		{
			return false;
		}
		if(ownerSide >= GameManager.NumberOfPlayers)
		{
			return true;
		}
		return false;
	}


	public void SetDisplayName(string _name)
	{
		SetDisplayName(_name, 0);
	}
	/// <summary>
	/// The label text gets a leading space; cars that are not mine show it with a DisplayName
	/// component, and any clone record takes the plain name.
	/// </summary>
	public void SetDisplayName(string _name, int medalCount)
	{
		if(displayNameTextMesh == null)
		{
			Debug.Log(carTransform.name);
			Debug.Log(carTransform.position);
		}
		displayNameTextMesh.text = " " + _name;
		if (IsMine() == false)
		{
			displayNameTextMesh.gameObject.SetActive(true);
			displayNameTextMesh.gameObject.AddComponent<DisplayName>();
		}
		else if(GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH && ownerSide != 0 
			&& !GameManager.IsMultiplay)
		{
			displayNameTextMesh.gameObject.SetActive(true);
			DisplayName dpName = displayNameTextMesh.gameObject.AddComponent<DisplayName>();
			dpName.CreateMedalIcon(GameManager.MedalCount);
		}
		if(cloneCar != null)
		{
			cloneCar.carName = _name;
		}
	}

	/// <summary>
	/// Only for transformers: tank form, shadow back on, Transform ailments removed so negative
	/// ailments apply again, and energy reset.
	/// </summary>
	public void TransformToTank()
	{
		if (transformerScript != null)
		{
			currentCarForm = CarFormEnum.Tank;
			transformerScript.TransformToTank();
			if (shadowTransform != null)
			{
				shadowTransform.gameObject.SetActive(true);
			}
			for(int i = ailmentList.Count - 1; i >= 0; i--)
			{
				if(ailmentList[i].ailmentNumber == (int)AilmentEnum.Transform)
				{
					RemoveAilment(ailmentList[i]);
				}
			}
			currentTransformEnergy = 0f;
		}
	}
	/// <summary>
	/// Robot form hides the shadow and adds a 9999 second Transform ailment, which blocks negative
	/// ailments until TransformToTank removes it; the robot timer restarts.
	/// </summary>
	void TransformToRobot()
	{
		if (transformerScript != null)
		{
			currentCarForm = CarFormEnum.Robot;
			transformerScript.TransformToRobot();
			if (shadowTransform != null)
			{
				shadowTransform.gameObject.SetActive(false);
			}
			Ailment transformAilment = new Ailment((int)AilmentEnum.Transform);
			transformAilment.EffectDuration = 9999f;
			AddAilment(transformAilment);
			currentTransformDuration = maxTransformDuration;
		}
	}
	/// <summary>
	/// WheelFrictionCurve is a struct, so it is copied, changed and written back. Changes compound:
	/// multiplying by 2 and then by 0.5 restores the original.
	/// </summary>
	public void MultiplySidewayFrictions(float amount)
	{
		for(int i = 0; i < allWheels.Length; i++)
		{
			WheelFrictionCurve existedCurve = allWheels[i].sidewaysFriction;
			existedCurve.stiffness = allWheels[i].sidewaysFriction.stiffness * amount;
			allWheels[i].sidewaysFriction = existedCurve;
		}
	}
	/// <summary>
	/// Extrapolates from the fraction of the race done, ((Lap - 1) * N + current index) / (N *
	/// LapNo) for N checkpoints. With N 20, LapNo 3, lap 2 and index 10 this is 30 / 60 = 0.5, so
	/// 100 s so far predicts 200.
	/// </summary>
	public int GetPredictionFinishTime(float _matchTime)
	{
		float distanceRatio = (float)((Lap - 1) * TrackManager.CheckPointPoses.Length + TrackManager.GetIndexCheckPoint(_currentCheckPointTranform.myTranform)) / (TrackManager.CheckPointPoses.Length * GameModel.LapNo);
		return (int)(_matchTime / (distanceRatio * 100) * 100);
	}
	/// <summary>
	/// Another car within 40 units and less than 90 degrees ahead counts turnOnMachineGunCountdown
	/// down once per call; at zero the gun launches and the count is refilled by 3, plus 2 for side
	/// 0. Cars that are not mine launch only at 25 FPS or more. With no car ahead, the gun
	/// retracts.
	/// </summary>
	void CheckToggleMachineGun()
	{
		bool haveChanceToRender = IsMine() || GamePresentation.FPS >= 25f;
		bool haveDetectingEnemy = false;
		for(int i = 0; i < GameModel.AllCars.Count; i++)
		{
			if(GameModel.AllCars[i] == this || GameModel.AllCars[i].IsDisconnected || GameModel.AllCars[i] == null)
			{
				continue;
			}
			Vector3 localEnemyCarPos = GameModel.AllCars[i].carTransform.position - carTransform.position;
			if(Vector3.Angle(localEnemyCarPos, carTransform.forward) < 90f
				&& localEnemyCarPos.sqrMagnitude < 1600)
			{
				haveDetectingEnemy = true;
				break;
			}
		}
		if (haveDetectingEnemy && !HaveGun && !IsDied & !IsDying && haveChanceToRender)
		{
			turnOnMachineGunCountdown--;
			if (turnOnMachineGunCountdown <= 0)
			{
				turnOnMachineGunCountdown += 3;
				if (ownerSide == 0)
				{
					turnOnMachineGunCountdown += 2;
				}
				LaunchGun();
			}
		}
		else if(!haveDetectingEnemy && HaveGun)
		{
			EndGunShot();
		}
	}
	public Car[] PredefinedTargets { get; set; }
	public int[] PredefinedAmmoIDs { get; set; }
	/// <summary>
	/// Syncs CurrentSkillForm with the selected list entry, selecting the first entry when it is
	/// still Normal, and returns it.
	/// </summary>
	public SkillForm GetAppropriateSkillForm()
	{
		if (indexSkillForm >= 0 && SkillFormList.Count > 0)
		{
			CurrentSkillForm = SkillFormList[indexSkillForm];
		}
		if (CurrentSkillForm == SkillForm.Normal && SkillFormList.Count > 0)
		{
			CurrentSkillForm = SkillFormList[0];
			indexSkillForm = 0;
		}
		return CurrentSkillForm;
	}
	/// <summary>
	/// Returns the index of the last matching entry, or 0 when none matches.
	/// </summary>
	public int GetIndexSkillForm(SkillForm _skillForm)
	{
		if (SkillFormList.Count <= 0)
		{
			Debug.LogError("Loi khong co skillformlist");
		}
		int foundIndex = 0;
		for (int i = 0; i < SkillFormList.Count; i++)
		{
			if (SkillFormList[i] == _skillForm)
			{
				foundIndex = i;
			}
		}
		return foundIndex;
	}
	public SkillForm GetCurrentSkillForm()
	{
		if (indexSkillForm < 0)
		{
			return SkillForm.Normal;
		}
		return SkillFormList[indexSkillForm];
	}
	bool CanLaunchGun()
	{
		if (transformerScript != null)
		{
			return transformerScript.CanLaunchGun();
		}
		return true;
	}
	/// <summary>
	/// A car with an upgrade-gun gadget fires it through IELaunchGadgetGun; others raise the plain
	/// gun.
	/// </summary>
	public void LaunchGun()
	{
		bool haveGadgetUpgradeGun = false;
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			if (gadget.HaveUpgradeGun())
			{
				haveGadgetUpgradeGun = true;
				break;
			}
		}
		if (!haveGadgetUpgradeGun)
		{
			StartCoroutine(IELaunchGun());
		}
		else if (UnityEngine.Random.Range(0, 100) < 100)
		{
			StartCoroutine(IELaunchGadgetGun());
		}
		else
		{
			StartCoroutine(IELaunchGun());
		}
	}
	/// <summary>
	/// Sets isFireGun so the expiry in Update goes back to the gadgets, and arms a 15 s gun one
	/// second later.
	/// </summary>
	IEnumerator IELaunchGadgetGun()
	{
		isFireGun = true;
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			if (gadget.HaveUpgradeGun())
			{
				gadget.OnLaunchGun();
			}
		}
		yield return new WaitForSeconds(1f);
		haveGun = true;
		timeGun = 15f;
	}
	/// <summary>
	/// Shows the gun models for the current form with muzzle flashes off, plays the raise animation
	/// and starts firing. Cocking sounds play at 0 and 0.5 s, and the firing sound at 1.5 s.
	/// </summary>
	IEnumerator IELaunchGun()
	{
		isFireGun = false;
		gunTransform.gameObject.SetActive(true);
		
		if (currentCarForm == CarFormEnum.Tank)
		{
			for (int i = 0; i < gunTransforms.Length; i++)
			{
				gunTransforms[i].gameObject.SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i < gunTransformsRobot.Length; i++)
			{
				gunTransformsRobot[i].gameObject.SetActive(true);
			}
		}
		for (int i = 0; i < gunsFlash.Length; i++)
		{
			gunsFlash[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < gunsFlashRobot.Length; i++)
		{
			gunsFlashRobot[i].gameObject.SetActive(false);
		}
		if (gunAnimTransform != null)
		{
			gunAnimTransform.animation.Play("anim_xuat hien ");
		}
		StartCoroutine(IEAmmunitionShot());
		SoundManager.PlayClipEnum(SoundClipEnum.lap_sung, 0f, carTransform);
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlayClipEnum(SoundClipEnum.lap_sung, 0f, carTransform);
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlayClipEnum(SoundClipEnum.sung_may, 0f, carTransform, 0.5f);
	}
	/// <summary>
	/// After 1 s, arms the gun for 15 s. Then, every 0.15 s while haveGun, it toggles each muzzle
	/// flash and fires a zero-damage tracer aimed 40 units forward from a point 3 units ahead of
	/// it.
	/// </summary>
	IEnumerator IEAmmunitionShot()
	{
		yield return new WaitForSeconds(1f);
		haveGun = true;
		timeGun = 15f;
		if (gunAnimTransform != null)
		{
			gunAnimTransform.animation.Play("Gun fire");
		}
		if (ownerSide == 0)
		{
			if (GamePresentation.voiceActorIndex == 0)
				SoundManager.PlayClipEnum(SoundClipEnum.fire_T, 0f, GameModel.PlayerCar.carTransform);
			else
				SoundManager.PlayClipEnum(SoundClipEnum.fire_P, 0f, GameModel.PlayerCar.carTransform);
		}
		while (haveGun)
		{
			timeSinceLastBattle = 0;
			Transform[] enabledGunsFlash = gunsFlash;
			if (currentCarForm == CarFormEnum.Robot)
			{
				enabledGunsFlash = gunsFlashRobot;
			}
			for (int i = 0; i < enabledGunsFlash.Length; i++)
			{
				enabledGunsFlash[i].gameObject.SetActive(!enabledGunsFlash[i].gameObject.activeSelf);
			
				Vector3 flyDirection = carTransform.forward;

				GameObject ammoGunObj = EffectManager.ShowEffect(GraphicalEffect.AmmoGun, Vector3.up * 1000, 5f);
				ammoGunObj.transform.parent = carTransform;
				ammoGunObj.transform.forward = carTransform.forward;
				ammoGunObj.transform.position = enabledGunsFlash[i].position + carTransform.forward * 3;
				ammoGunObj.transform.localEulerAngles = new Vector3(0, 0, 180);
				ammoGunObj.transform.localScale = new Vector3(0.3f, 1f, 5f);
				var ammoGun = ammoGunObj.GetComponent<AmmoGun>();
				ammoGun.delay = 0f;
				ammoGun.DamageAmount = 0;
				ammoGun.Shooter = this;
				ammoGun.Destination = ammoGun.gameObject.transform.position + 40 * flyDirection;
				ammoGun.Init();
			}
			yield return new WaitForSeconds(0.15f);
		}
	}
	public void EndGunShot()
	{
		StartCoroutine(IEEndGunShot());
	}
	/// <summary>
	/// Stops firing at once and plays the retract animation; the models hide a second later.
	/// </summary>
	IEnumerator IEEndGunShot()
	{
		haveGun = false;
		for (int i = 0; i < gunsFlash.Length; i++)
		{
			gunsFlash[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < gunsFlashRobot.Length; i++)
		{
			gunsFlashRobot[i].gameObject.SetActive(false);
		}
		if (gunAnimTransform != null && gunAnimTransform.animation != null)
		{
			gunAnimTransform.animation.Play("anim _ thu vao");
		}
		yield return new WaitForSeconds(1f);
		if (currentCarForm == CarFormEnum.Tank)
		{
			gunTransform.gameObject.SetActive(false);
			for (int i = 0; i < gunTransforms.Length; i++)
			{
				gunTransforms[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < gunTransformsRobot.Length; i++)
			{
				gunTransformsRobot[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Spends the single nitro. Gadgets may replace the default effect; otherwise it is a 2 s,
	/// 20-power boost with back-wheel trails, and the local car checks the use-while-active
	/// achievement. A local auto-fill car restarts its refill countdown.
	/// </summary>
	public void LaunchNitro()
	{
		if (nitroNo > 0)
		{
			if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
			{
				NetworkControllerManager.LaunchNitroCar(_networkView.viewID);
			}
			nitroNo = 0;
			bool shouldOverrideNitroEffect = false;
			OnNitroActivation(out shouldOverrideNitroEffect);
			if(!shouldOverrideNitroEffect)
			{
				if(IsMine())
				{
					CheckUseNitroAgain();
					timeNitroExist = 2f;
				}
				BoostSpeed(20f, 2f);
				if (!isFlyingType)
				{
					EnableNitroTrails(2f);
				}
			}
			
			if(IsMine())
			{
				if (nitroNo <= 0 && HasAutoFillNitro)
				{
					nitroFullCountdown = nitroFillDuration;
				}
				GameModel.OnPlayerUseNitro();
			}
		}
	}
	public bool HasAutoFillNitro
	{
		get
		{
			return _hasAutoFillNitro;
		}
	}
	public float NitroFullCountdown
	{
		get
		{
			return nitroFullCountdown;
		}
	}
	/// <summary>
	/// Tank form uses the first learned skill and other forms use the second, matching the order of
	/// LearnSkill calls in SetCar.
	/// </summary>
	public Skill CurrentSkill
	{
		get
		{
			if (currentCarForm == CarFormEnum.Tank)
			{
				return LearnedSkill[0];
			}
			else
			{
				return LearnedSkill[1];
			}
		}
	}
	public List<Skill> LearnedSkill
	{
		get
		{
			return _learnedSkill;
		}
		set
		{
			_learnedSkill = value;
		}
	}
	public List<SkillForm> SkillFormList
	{
		get
		{
			return _skillFormList;
		}
		set
		{
			_skillFormList = value;
		}
	}
	public SkillForm CurrentSkillForm
	{
		get
		{
			return _currentSkillForm;
		}
		set
		{
			_currentSkillForm = value;
		}
	}
	public void OnReflect()
	{
		timeSinceLastReflection = 0f;
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnActivated(TankGadgetBase.GadgetType.Reflect, null);
		}
	}
	public void OnIncomingAmmunition(float comingCountdown)
	{
		foreach(TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnIncomingAmmunition(comingCountdown);
		}
	}
	/// <summary>
	/// Each gadget writes isBlocked in turn, so the value left is the last gadget's answer.
	/// </summary>
	public void OnAnythingHit(out bool isBlocked)
	{
		isBlocked = false;
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnAnythingHit(out isBlocked);
		}
	}
	public void OnGlobalHit(out bool isBlocked)
	{
		isBlocked = false;
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnGlobalHit(out isBlocked);
		}
	}
	public void OnSnowBallHit()
	{
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnSnowBallHit();
		}
	}
	public void OnAssBackHit()
	{
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnAssBackHit();
		}
	}
	public void OnSnowGlobalHit()
	{
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnSnowGlobalHit();
		}
	}
	public void OnRocketsHit()
	{
		foreach (TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnRocketsHit();
		}
	}
	/// <summary>
	/// The owning view tells other peers the blocked shot's ID so they activate their gadgets on
	/// the same shot.
	/// </summary>
	public void OnBlockDropAmmo(BaseAmmunition ammunition)
	{
		foreach(TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnActivated(TankGadgetBase.GadgetType.BlockDrop, ammunition);
		}
		if(!NetworkControllerManager.HaveConnected())
		{
			RPCOnBlockDropAmmo(ammunition.NetworkUniqueID);
		}
		else if(NetworkControllerManager.HaveConnected() && IsMyNetwork())
		{
			_networkView.RPC("RPCOnBlockDropAmmo", PhotonTargets.Others, ammunition.NetworkUniqueID);
		}
	}
	/// <summary>
	/// Resolves the shot by its network ID before passing it to the gadgets.
	/// </summary>
	[RPC]
	void RPCOnBlockDropAmmo(int ammoID)
	{
		BaseAmmunition ammoRef = GameModel.GetAmmoById(ammoID);
		foreach(TankGadgetBase gadget in allTankGadgets)
		{
			gadget.OnActivated(TankGadgetBase.GadgetType.BlockDrop, ammoRef);
		}
	}
	public bool HaveBlockDropAmmo()
	{
		foreach(TankGadgetBase gadget in allTankGadgets)
		{
			if(gadget.HaveBlockDropAmmo())
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// One gadget asking to override is enough to skip the default nitro effect.
	/// </summary>
	public void OnNitroActivation(out bool shouldOverrideNitroEffect)
	{
		shouldOverrideNitroEffect = false;
		for(int i = 0; i < allTankGadgets.Count; i++)
		{
			bool tmpBool;
			allTankGadgets[i].OnNitroActivation(out tmpBool);
			shouldOverrideNitroEffect |= tmpBool;
		}
	}
	
	public void SetActive()
	{
		if (PhotonNetwork.connected)
		{
			_networkView.RPC("RPCSetActive", PhotonTargets.All);
		}
		else
		{
			RPCSetActive();
		}
	}
	[RPC]
	void RPCSetActive()
	{
		if (isTransformer)
		{
			isTransforming = true;
			transformFinishCountdown = 9999f;
			transformerTransform.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Re-enables the car renderers, waits a frame, rebuilds wheelRenderers and reactivates the
	/// gadgets.
	/// </summary>
	IEnumerator EnableStaticModel()
	{
		for (int i = 0; i < carRenderers.Length; i++)
		{
			carRenderers[i].gameObject.SetActive(true);
		}
		yield return new WaitForEndOfFrame();
		
		WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
		wheelRenderers = new Renderer[allWheelPres.Length];
		if (allWheelPres.Length == 0)
		{
			Debug.Log("Assign wheel presentation for car " + name);
		}
		for (int i = 0; i < wheelRenderers.Length; i++)
		{
			wheelRenderers[i] = allWheelPres[i].renderer;
		}
		for (int i = 0; i < allTankGadgets.Count; i++)
		{
			allTankGadgets[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// oldPositionOfCar starts at zero, so the first call, or one made with the old position
	/// exactly at the origin, returns 0 instead of a jump from the origin.
	/// </summary>
	public float GetDistanceCurrentAndPrev(Vector3 curPositionOfCar)
	{
		if (oldPositionOfCar != Vector3.zero)
		{
			return Vector3.Distance(oldPositionOfCar, curPositionOfCar);
		}
		return 0f;
	}

	/// <summary>
	/// Each threshold unlocks the tier a tenth of its size: over 10000 in total unlocks tier 1000,
	/// up to over 1000000 for tier 100000.
	/// </summary>
	public void CheckAchievementTotalMeter(float _totalMeter)
	{
		if (_totalMeter > 10000 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 1000, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 1000, 0);
		}
		if (_totalMeter > 50000 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 5000, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 5000, 0);
		}
		if (_totalMeter > 500000 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 50000, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 50000, 0);
		}
		if (_totalMeter > 1000000 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 100000, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 100000, 0);
		}
	}
	/// <summary>
	/// Streaks over 2 that beat the saved best are recorded, and so are per-map success counts over
	/// 2 that beat the saved count.
	/// </summary>
	public void CheckAchievementDodge(int countDodgeSequence, int countDodgeSuccess)
	{
		if (countDodgeSequence > 2)
		{
			int dodgeSequence = PlayerData.GetDodSequence();
			if (countDodgeSequence > dodgeSequence)
			{
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_STREAK, countDodgeSequence, 0))
				{
					AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_STREAK, countDodgeSequence, 0);
				}
				PlayerData.SetDodgeSequence(countDodgeSequence);
			}
		}
		if (countDodgeSuccess > 2)
		{
			int dodgeSequence = PlayerData.GetDodSuccess();
			if (countDodgeSuccess > dodgeSequence)
			{
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_COUNT, 500, GameManager.CurrentMapID))
				{
					if(countDodgeSuccess < 10)
					{
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					}
					else if(countDodgeSuccess < 50)
					{
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					}
					else if(countDodgeSuccess < 100)
					{
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					}
					else
					{
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					}
				}
				PlayerData.SetDodgeSuccess(countDodgeSuccess);
			}
		}
	}
	public void CheckAchivementDeathOnSky()
	{
		if (IsMine() && IsCarGrounded() && distanceToGround > 5f
			&& !AchievementHandler.HasAchievementDone(AchievementIDEnum.DEATH_ON_HEAVEN_GATE, 0, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.DEATH_ON_HEAVEN_GATE, 0, 0);
		}
	}
	/// <summary>
	/// Called before timeNitroExist is reset, so it fires when a nitro starts while the previous 2
	/// s nitro is still running.
	/// </summary>
	public void CheckUseNitroAgain()
	{
		if (timeNitroExist > 0f && !GameManager.IsUseArchiementNitro &&
			!AchievementHandler.HasAchievementDone(AchievementIDEnum.NITROCEPTION, 0, 0))
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.NITROCEPTION, 0, 0);
			GameManager.IsUseArchiementNitro = true;
		}
	}

	/// <summary>
	/// Maps the ammo type to a skill form for kill stats, then scores the kill.
	/// </summary>
	public void ProcessKilledEnemy(BaseAmmunition.TypeAmmo _typeAmmo)
	{
		switch(_typeAmmo)
		{
			case BaseAmmunition.TypeAmmo.Normal:
				ProcessKilledEnemy_Normal();
				break;
			case BaseAmmunition.TypeAmmo.Drop:
				ProcessKilledEnemy_Drop();
				break;
			case BaseAmmunition.TypeAmmo.Homing:
				ProcessKilledEnemy_Homing();
				break;
			case BaseAmmunition.TypeAmmo.Global:
				ProcessKilledEnemy_Global();
				break;
			case BaseAmmunition.TypeAmmo.Gun:
				ProcessKilledEnemy_Gun();
				break;
		}
		OnKilledAnEnemy();
	}
	void ProcessKilledEnemy_Normal() 
	{
		GameModel.OnKilledBySkillForm(SkillForm.Normal);
	}
	void ProcessKilledEnemy_Drop()
	{
		GameModel.OnKilledBySkillForm(SkillForm.Drop);
	}
	void ProcessKilledEnemy_Homing()
	{
		GameModel.OnKilledBySkillForm(SkillForm.Homing);
	}
	void ProcessKilledEnemy_Global()
	{
		GameModel.OnKilledBySkillForm(SkillForm.Global);
	}
	void ProcessKilledEnemy_Gun()
	{
		GameModel.OnKilledBySkillForm(SkillForm.MachineGun);
	}
	/// <summary>
	/// Optional mirror record; when set, LateUpdate copies pose and health into it, and lap,
	/// checkpoint and name changes are copied as they happen.
	/// </summary>
	public CarCloneInfo cloneCar;

	public bool IsDisconnected
	{
		get
		{
			return isDisconnected;
		}
		set
		{
			isDisconnected = value;
		}
	}
	public void CreateMiniMapDieSign()
	{
		GameObject miniMapDeadSignObj = (GameObject) Instantiate(Resources.Load("Prefabs/Tanks/MiniMapDeadSign"));
		miniMapDeadSignObj.transform.parent = transform;
		miniMapDeadSignObj.transform.localPosition = new Vector3(0.06306832f, -1.4f, 0.7180939f);
		miniMapDeadSignObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
	}
	public void ShowHitEffectOnMiniMap()
	{
		Debug.Log("Show hit effect");
		GameObject effect = EffectManager.ShowEffect(GraphicalEffect.HitEffectMiniMap, Vector3.zero, 3f);
		effect.layer = 11;
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0.06306832f, -1.4f, 0.7180939f);
	}
	public bool enemyVisible()
	{
		bool isCarVisible = false;
		if(currentCarForm == CarFormEnum.Tank && carRenderers[0].isVisible)
		{
			isCarVisible = true;
		}
		if(currentCarForm == CarFormEnum.Robot && transformerScript.isRendering())
		{
			isCarVisible = true;
		}
		return isCarVisible;
	}

	/// <summary>
	/// For other cars as the player sees them: while visible, alive, within 90 degrees of the
	/// player's forward and within 40 units, time on camera accumulates, and beyond 5 s the lock
	/// marker attaches to the tank or robot body. It releases at 50 units or behind the player, so
	/// between 40 and 50 units the state is kept.
	/// </summary>
	public void CheckLockEnemy()
	{
		if (GameModel.PlayerCar != this)
		{
			Vector3 distanceToEnemy = carTransform.position - GameModel.PlayerCar.transform.position;
			if (enemyVisible()
				&& !IsDied
				&& Vector3.Angle(GameModel.PlayerCar.transform.forward, distanceToEnemy) < 90f
				&& distanceToEnemy.sqrMagnitude <= 1600f)
			{
				if (onCameraTimeCount <= 5f)
				{
					onCameraTimeCount += Time.deltaTime;
				}
				else if (lockingStatus == false)
				{
					if (currentCarForm == CarFormEnum.Tank)
					{
						if (lockSymbol.transform.parent != this.transform)
						{
							lockSymbol.transform.parent = this.transform;
							lockSymbol.transform.position = this.transform.position;
						}
					}
					else if (currentCarForm == CarFormEnum.Robot)
					{
						if (lockSymbol.transform.parent != transformerScript.transform)
						{
							lockSymbol.transform.parent = transformerScript.transform;
							lockSymbol.transform.position = transformerScript.transform.position;
						}
					}
					lockSymbol.renderer.enabled = true;
					lockingStatus = true;
				}

			}
			else if(distanceToEnemy.sqrMagnitude >= 2500f 
				|| Vector3.Angle(GameModel.PlayerCar.transform.forward, distanceToEnemy) >= 90f)
			{
				if (lockingStatus == true)
				{
					lockingStatus = false;
					lockSymbol.renderer.enabled = false;
					onCameraTimeCount = 0f;
					Debug.LogWarning(carName + "  The enemy is released");
				}
			}
		}
	}
	public GameObject lockSymbol;

	public bool GetLockingStatus()
	{
		return this.lockingStatus;
	}
	static Shader gunUnlitShader;
	static Shader gunTransShader;
	void PlayCarCrashSound(float volume)
	{
		bool shouldPlayCommonCrashSound = true;
		if (transformerScript != null && transformerScript.ShouldUseTransformerCrashSound())
		{
			shouldPlayCommonCrashSound = true;
		}
		if (shouldPlayCommonCrashSound)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
		}
		else
		{
			transformerScript.PlayCarCrashSound(volume);
		}
	}
	SoundClipEnum EngineStartSound()
	{
		if (transformerScript != null && transformerScript.HasEngineStartSound())
		{
			return transformerScript.EngineStartSound();
		}
		return SoundClipEnum.carStart;
	}
	SoundClipEnum EngineSound()
	{
		if (transformerScript != null && transformerScript.HasEngineSound())
		{
			return transformerScript.EngineSound();
		}
		return SoundClipEnum.carGo;
	}
	SoundClipEnum EngineAccelSound()
	{
		if (transformerScript != null && transformerScript.HasEngineAccelSound())
		{
			return transformerScript.EngineAccelSound();
		}
		return SoundClipEnum.carAccel;
	}
	/// <summary>
	/// Offline only; rank numbers grow toward last place, so this helps cars behind the player.
	/// </summary>
	void UpdateAINitro (float deltaTime)
	{
		if(!GameManager.IsMultiplay
			&& currentRank > GameModel.PlayerCar.currentRank)
		{
			AINitroAutoCountdown -= deltaTime;
			if(AINitroAutoCountdown <= 0f)
			{
				NitroNo = 1;
				AINitroAutoCountdown = 10f;
			}
		}
	}
	public void OnNetworkCarAdded(Car networkCarScript)
	{
		carController.OnNetworkCarAdded(networkCarScript);
	}
	void SyncCarStatus()
	{
		cloneCar.position = carTransform.position;
		cloneCar.forward = carTransform.forward;
		cloneCar.currentHealth = CurrentHealth;
	}

	/// <summary>
	/// One received snapshot; duration is the gap since the previous snapshot, used as the time to
	/// replay it.
	/// </summary>
	struct NetworkCarTransform
	{
		public Vector3 position;
		public Vector3 forward;
		public Vector3 scale;
		public float duration;
		public double timeStamp;
		public float velocity;
	}
}
