// Marks a skid or oil trail left by a wheel and holds the wheel it came from; the marks themselves are art.
using UnityEngine;

public class TireTrail : MonoBehaviour
{
	public WheelCollider parent;
}
