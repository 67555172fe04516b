// Stand-in for Unity Standard Assets' SmoothLookAt camera script: each LateUpdate turns the transform toward the target, smoothly (damped) or at once.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;

	void LateUpdate()
	{
		if (target == null) return;
		if (smooth)
		{
			Quaternion look = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping);
		}
		else transform.LookAt(target);
	}
}
