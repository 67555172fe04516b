/*
 * Flies a plane along an iTween path and drops bombs on the ground near cars that are still alive.
 * Update does nothing until GamePresentation reports the count has started or finished. After that
 * it casts a ray down about once a second, and turns the plane to face the way it has moved since
 * the last frame. When a ground hit lies within 100 units of any living car, NormalCast spawns a
 * BoomAirPlane effect, sets its fields and then calls its Init.
 */
using UnityEngine;

public class AirPlane : MonoBehaviour
{
	public iTweenPath 	itweenPath;
	
	private Vector3		flyDirection;
	private Vector3		lastPos;
	
	private float	callTime;
	
	void 	Awake ()
	{
		// Reversed once when the object wakes, so the path is flown from its last node back to its
		// first.
		itweenPath.nodes.Reverse ();
    }
    
    void	Start ()
	{
		// Seeds the previous position, so the first frame's heading is measured from (1,1,1).
		lastPos		= Vector3.one;
		if (PhotonNetwork.isNonMasterClientInRoom)
		{
			// Only the master client keeps the iTween motion running on this plane; other clients
			// stop it here.
			iTween.Stop (gameObject);
		}
	}
	
	void	Update ()
	{
		if (!GamePresentation.IsStartedCounting && !GamePresentation.WasCompleteCount)	return;
		callTime	+= Time.deltaTime;
		if (callTime >= 1)
		{
			callTime	= 0;
			if (DetectGroundCheckPoints ())
			{
				// A ground hit restarts the timer at 0.5, so the next check comes half a second
				// later instead of a full second.
				callTime	= 0.5f;
			}
		}
		flyDirection	= gameObject.transform.position - lastPos;
		Utility.DampedRotate (5, flyDirection, gameObject);
		lastPos	= gameObject.transform.position;
	}
	
	bool	DetectGroundCheckPoints ()
	{
		Ray		ray	= new Ray (gameObject.transform.position, Vector3.down);
		// The ray only tests layer 12 and reaches 200 units down.
		int		layerMask	= 1 << 12;
		RaycastHit	hit;
		if (Physics.Raycast (ray, out hit, 200, layerMask))
		{
			bool	needCreateBomb	= false;
			for (int i = 0; i < GameModel.AllCars.Count; i++)
			{
				if (GameModel.AllCars [i].IsDying || GameModel.AllCars [i].IsDied)	continue;
				// Cars that are dying or dead are skipped; the first living car within 100 units
				// of the hit point is enough to drop a bomb.
				if (Vector3.Distance (hit.point, GameModel.AllCars [i].transform.position) < 100)
				{
					needCreateBomb	= true;
					break;
				}
			}
			if (needCreateBomb)	NormalCast (hit.point + 0.5f * Vector3.up, hit.normal);
			// Returns true for any ground hit, even when no car was close enough for a bomb.
			return true;
		}
		return false;
	}
	
	void	NormalCast (Vector3 des, Vector3 nomal)
	{
		GameObject	boomAirplane	= EffectManager.ShowEffect (GraphicalEffect.BoomAirPlane, Vector3.up * 1000, 5);
		boomAirplane.transform.position	= gameObject.transform.position;
		boomAirplane.transform.forward	= flyDirection;
		BoomAirPlane	boomAirplaneScript	= boomAirplane.GetComponent<BoomAirPlane> ();
		boomAirplaneScript.delay	= 0;
		boomAirplaneScript.DamageAmount	= 10;
		// Fall time grows with height at 50 units per second, e.g. 150 units above the target
		// gives 3 seconds.
		boomAirplaneScript.FlyDuration	= (gameObject.transform.position - des).magnitude / 50f;
		boomAirplaneScript.Destination	= des;
		boomAirplaneScript.vectorNomal	= nomal;
		boomAirplaneScript.TypeAmmunition	= BaseAmmunition.TypeAmmo.Normal;
		EffectManager.ShowEffect (GraphicalEffect.AirplaneBombSignal, des);
		// Init comes last because it reads Destination and FlyDuration to work out the horizontal
		// speed.
		boomAirplaneScript.Init ();
	}
}
