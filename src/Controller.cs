/*
 * Base component for anything that drives a Car. Awake links it to the Car on the same object, and
 * Unity's Start, OnEnable, OnDisable and FixedUpdate forward to virtual hooks for subclasses.
 * FixedUpdate forwards only during a race test or between game start and award. WayPoint-tagged
 * triggers passed to _OnTriggerEnter go into a short history and are reported through
 * OnEnteredWaypoint; the other hooks are empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour
{
	public Car carScript;
    public int currentCarRegionIndex;

    /// <summary>
    /// Recently entered waypoint transforms, newest last, capped at 10 entries.
    /// </summary>
    public List<Transform> lastReachedWaypoints = new List<Transform>();

    public int ownerSide;
    public bool isAutoDrive;


    private bool _isHoldingTurnLeft = false;
    public bool IsHoldingTurnLeft
    {
		get
		{
			return _isHoldingTurnLeft;
		}
		set
		{
			// Calls TurnLeftMultiplay only on a false-to-true change and ReleaseTurnLeftMultiplay
			// only on true-to-false; repeating the same value does nothing.
			if (!_isHoldingTurnLeft && value == true)
            {                
                carScript.TurnLeftMultiplay();             
            }
            if (_isHoldingTurnLeft && value == false)
            {
                carScript.ReleaseTurnLeftMultiplay();
            }
			_isHoldingTurnLeft = value;
		}
    }
	
	
    private bool _isHoldingTurnRight = false;
    public bool IsHoldingTurnRight
    {
        get
        {
            return _isHoldingTurnRight;
        }
        set
        {
            if (!_isHoldingTurnRight && value == true)
            {
                carScript.TurnRightMultiplay();
            }
            if (_isHoldingTurnRight && value == false)
            {
                carScript.ReleaseTurnRightMultiplay();
            }
			_isHoldingTurnRight = value;
        }
    }



	
	void Awake()
    {
		// Requires a Car on the same GameObject; registering here lets the car reach its
		// controller.
		carScript = gameObject.GetComponent<Car>();

		carScript.carController = this;
    }

    // Use this for initialization
    void Start()
    {
        _Start();
    }

    protected virtual void _Start()
    {
    }
	
	void OnEnable()
	{
		_OnEnable();
	}
	
	protected virtual void _OnEnable()
	{
	}

	void OnDisable()
	{
		_OnDisable();
	}
	
	
	protected virtual void _OnDisable()
	{
	}
	
    // Update is called once per frame
    void FixedUpdate()
	{
        if (GameManager.IsInRaceTest || (GameModel.IsGameStarted && !GameModel.IsGameAwarded))
        {
            _FixedUpdate(Time.fixedDeltaTime);
        }
    }

    protected virtual void _FixedUpdate(float deltaTime)
    {
    }

    public virtual void _OnTriggerEnter(Collider hit)
    {
        //WayPoint
        if (hit.transform.tag == "WayPoint")
        {
            lastReachedWaypoints.Add(hit.transform);
            if (lastReachedWaypoints.Count > 10)
            {
                lastReachedWaypoints.RemoveAt(0);
            }
            // IndexOf gives -1 for a tagged transform missing from the track list.
            int hitWaypointIndex = TrackManager.WayPointsList.IndexOf(hit.transform);
            OnEnteredWaypoint(hitWaypointIndex);
        }
    }

    protected virtual void OnEnteredWaypoint(int enteredWaypointIndex)
    {
    }

	
	public virtual void OnEnterBlockDetectionZone()
    {
    }

    public virtual void OnHitModifierBox(Vector3 boxPos)
	{
	}

    public virtual void OnGoingNearModifierBox(Vector3 boxPos)
	{
	}

	public virtual void OnExitModifierBox()
	{
	}

    public virtual void OnGoingNearCyclone(Transform _cycloneTransform)
	{
	}

    public virtual void OnExitCycloneZone()
	{
	}

	public virtual void OnBeingAttacked(Car attacker, int damage)
	{
	}

	public virtual void OnNetworkCarAdded(Car networkCarScript)
	{
	}
}
