// A point of a track's AI route: the next point, and an optional branch.
using UnityEngine;

public class WayPoint : MonoBehaviour
{
	public Transform nextWayPoint;
	public Transform alternativeNextWayPoint;
}
