/*
 * Chase camera that trails a target from behind in LateUpdate. Its yaw is smoothed toward the
 * target's yaw, the trailing distance and the height ease toward their settings, and the camera
 * then looks at a point absoluteHeight above the target. The two mode methods switch rotationTime
 * between a one-second lag and its starting value.
 */
using UnityEngine;

public class SmoothFollowBySmoothDamp : MonoBehaviour
{
	public Transform target;
	public float distance = 10.0f;
	public float currentDistance = 5.0f;
	public float height = 5.0f;
	public float absoluteHeight = 1.0f;
	public float heightDamping = 4.0f;
	public float rotationTime = 0.1f;
	public float positionUpdateRate = 1.0f;

	private float yRotationVelocity = 0.0f;
	private float heightVelocity = 0.0f;
	private Vector3 currentSmoothDampPosition;

	/// <summary>
	/// The rotationTime set at Start, restored by ChangeToViewPlayerMode.
	/// </summary>
	private float oldRotationTime;

	void Start()
	{
		oldRotationTime = rotationTime;
	}

	// For view other ship mode.
	public void ChangeToViewOtherMode()
	{
		rotationTime = 1.0f;
	}

	// For view player ship mode.
	public void ChangeToViewPlayerMode()
	{
		rotationTime = oldRotationTime;
	}

	void LateUpdate()
	{
		if (!target)
			return;

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		// Height moves a fixed share of the remaining gap each frame; with heightDamping 4 at 60
		// fps, that is about 6.7%.
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref yRotationVelocity, rotationTime);
		
		// Cur Distance
		currentDistance = Mathf.Lerp(currentDistance, distance, positionUpdateRate * Time.deltaTime);

		// Smooth Position
		currentSmoothDampPosition = target.position + (Quaternion.Euler(0, currentRotationAngle, 0) * new Vector3(0, 0, -currentDistance));

		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// The camera is first placed on the circle behind the target, and then only its y is
		// overwritten with the eased height, so height and yaw smooth independently.
		transform.position = currentSmoothDampPosition;
		Vector3 position = transform.position;
		position.y = currentHeight;
		transform.position = position;
		// Always look at the target
		transform.LookAt(target.position + (absoluteHeight * Vector3.up));
	}
}
