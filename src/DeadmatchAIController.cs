/*
 * Deathmatch AI that hunts the car it holds the biggest grudge against instead of only following
 * the track. Grudges grow with damage taken, with a once-per-second tick toward the living player
 * and known network cars, and once per second for every car within 40 units. A dead car's grudge
 * resets to 0. UpdateTargetWaypoint runs on waypoints and when attacked, and picks between
 * steering to a waypoint the target passed, chasing the target directly, or normal track
 * following. At low health the heal pickup outranks all of these while one is available.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class DeadmatchAIController : AIController
{
	//revenge and hating
	private Dictionary<Car, int> VengeanceValues = new Dictionary<Car, int>();	
	/// <summary>
	/// Seconds accumulated toward the next once-per-second grudge tick.
	/// </summary>
	private float nearbyHateRate = 0;
	private float playerHateRate = 0;
	
	
	protected override void _Start()
	{
		base._Start();
	}
	
	protected override void _OnEnable()
	{
		base._OnEnable();
		// Events are subscribed on enable and removed on disable, so a disabled AI misses deaths
		// and the start signal.
		GameModel.OnDeathmatchStart += OnDeathmatchStart;
		GameModel.OnCarDieEvent += OnCarDie;
	}

	protected override void _OnDisable()
	{
		base._OnDisable();
		GameModel.OnDeathmatchStart -= OnDeathmatchStart;
		GameModel.OnCarDieEvent -= OnCarDie;
	}

	private void OnDeathmatchStart()
	{
		FillVengeanceValue();
	}

	private void FillVengeanceValue()
	{
		for (int i = 0; i < GameModel.AllCars.Count; i++)
		{
			if (GameModel.AllCars[i] != carScript && !VengeanceValues.ContainsKey(GameModel.AllCars[i]))
			{
				VengeanceValues.Add(GameModel.AllCars[i], 0);
			}
		}
	}
	
	public override void OnBeingAttacked(Car attacker, int damage)
	{
		base.OnBeingAttacked(attacker, damage);
		if (attacker != null)
		{
			VengeanceValues[attacker] += damage;
		}
		// Retargets at once so damage can switch the hunt; the current target index stands in for
		// the entered waypoint.
		UpdateTargetWaypoint(currentWaypointIndex);
	}

	private void OnCarDie(Car deadCar)
	{
		VengeanceValues[deadCar] = 0;
		if (nemesis == deadCar)
		{
			nemesis = null;
		}
	}
	
	
	protected override void _FixedUpdate(float deltaTime)
    {
	    // After the match ends nothing runs, not even base steering.
	    if (GameModel.IsEndMatch())
	    {
		    return;
	    }

	    base._FixedUpdate(deltaTime);
		if (VengeanceValues.Count == 0)
		{
			FillVengeanceValue();
		}

	    if (!GameModel.PlayerCar.IsDied && !GameModel.PlayerCar.IsDying)
	    {
	        playerHateRate += deltaTime;
	        if (playerHateRate > 1)
	        {
	            playerHateRate -= 1;
	            // The living player gains 1 per second. Each known living network car gains 1 too,
	            // and an unknown one is added at 0.
	            VengeanceValues[GameModel.PlayerCar] += 1;

				for (int i = 0; i < GameModel.LivingNetworkCars.Count; i++)
				{
					if (VengeanceValues.ContainsKey(GameModel.LivingNetworkCars[i]) == true)
					{
						VengeanceValues[GameModel.LivingNetworkCars[i]]++;
					}
					else
					{
						VengeanceValues.Add(GameModel.LivingNetworkCars[i], 0);
					}
				}
	        }
	    }

		
		nearbyHateRate += deltaTime;
		if (nearbyHateRate > 1)
		{
			// Keys are copied first so entries can be removed or changed during the loop.
			// Destroyed cars are dropped, and cars within 40 units (squared distance under 1600)
			// gain 1.
			List<Car> keyList = VengeanceValues.Keys.ToList();
			foreach (var key in keyList)
			{
                if (key == null || key.carTransform == null)
                {
                    VengeanceValues.Remove(key);
                    continue;
                }
				Vector3 distanceVector = key.carTransform.position - carScript.carTransform.position;
				if (distanceVector.sqrMagnitude < 1600)
				{
					VengeanceValues[key]++;
				}
			}
			nearbyHateRate -= 1;
		}

		// Rank 4 gets skill forms every 15 s and others every 60 s. This runs every step, so the
		// value from _Start lasts only until the first update.
		if (carScript.currentRank == 4)
		{
			autoGainModifierInterval = 15;
		}
		else
		{
			autoGainModifierInterval = 60;
		}
    }

    protected override void UpdateTargetWaypoint(int enteredWaypointIndex)
    {
        // Picks the highest positive grudge, keeping the first one found on ties. A roll of 1 to
        // 19 then decides the hunt: grudge 12 hunts with chance 12/19, and 0 never does.
        KeyValuePair<Car, int> maxKeyValue = new KeyValuePair<Car, int>(null, 0);
        int maxValue = 0;
        foreach (KeyValuePair<Car, int> keyValue in VengeanceValues)
        {
            if (keyValue.Value > maxValue)
            {
                maxKeyValue = keyValue;
                maxValue = keyValue.Value;
            }
        }
		
		int tempting = Random.Range(1, 20);
        if (maxValue >= tempting)
        {
			int numberOfLastReachedWaypoints = maxKeyValue.Key.carController.lastReachedWaypoints.Count;
			// A target with no reached waypoints is chased directly.
			if (numberOfLastReachedWaypoints == 0)
			{
				targettingWaypoint = null;
				nemesis = maxKeyValue.Key;
				return;
			}
			
			Transform lastReachedWaypoint = maxKeyValue.Key.carController.lastReachedWaypoints[numberOfLastReachedWaypoints - 1];
			
			// If the target's newest waypoint is the one just entered, the target is chased
			// directly. Otherwise its history is searched, newest first, for a waypoint that links
			// to the entered one.
			if (lastReachedWaypoint != TrackManager.WayPointsList[enteredWaypointIndex])
            {
				Transform beaconWaypoint = lastReachedWaypoint;
				List<int> linkIndexToWaypoint = TrackManager.GetLinkIndexesToWaypoints(beaconWaypoint);

				targettingWaypoint = null;
				
                if (linkIndexToWaypoint.Contains(enteredWaypointIndex))
                {
                    targettingWaypoint = beaconWaypoint;
                }
				else
				{
					for (int i = numberOfLastReachedWaypoints - 2; i >= 0; i--)
					{
						beaconWaypoint = maxKeyValue.Key.carController.lastReachedWaypoints[i];
						linkIndexToWaypoint = TrackManager.GetLinkIndexesToWaypoints(beaconWaypoint);
						if (linkIndexToWaypoint.Contains(enteredWaypointIndex))
						{
							targettingWaypoint = beaconWaypoint;
							break;
						}
					}
				}
                // No linked waypoint found: fall back to normal next-waypoint targeting.
                if (targettingWaypoint == null)
                {
                    base.UpdateTargetWaypoint(enteredWaypointIndex);
                    return;
                }
            }
			else
			{
				targettingWaypoint = null;
				nemesis = maxKeyValue.Key;
				return;
			}       
        }
        else
        {
            base.UpdateTargetWaypoint(enteredWaypointIndex);
            return;
        }
		if (targettingWaypoint != null)
        {
            // nemesis is left as it was, but GetMoveTargetPoint prefers the waypoint.
            currentWaypointIndex = TrackManager.WayPointsList.IndexOf(targettingWaypoint);
        }

    }

	protected override Vector3 GetMoveTargetPoint()
	{
        // Below 30% health (e.g. 29 of 100), the heal pickup wins while HasHeal reports one.
        if (carScript.CurrentHealth <= carScript.MaxHealth*0.3f && TrackManager.HealPos.HasHeal())
        {
            return TrackManager.HealPos.transform.position;
        }
        return base.GetMoveTargetPoint();
	}
	

	
	
	public override void OnNetworkCarAdded(Car networkCarScript)
	{
		// Network cars start with no grudge, and existing entries are kept.
		if (VengeanceValues.ContainsKey(networkCarScript) == false)
		{
			VengeanceValues.Add(networkCarScript, 0);
		}
	}
}
