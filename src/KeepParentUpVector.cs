// Keeps an effect attached to a car (e.g. the ice smoke) turned so its up is the car's up.
using UnityEngine;

public class KeepParentUpVector : MonoBehaviour
{
	public Transform carTransform;

	void LateUpdate()
	{
		if (carTransform != null)
			transform.up = carTransform.up;
	}
}
