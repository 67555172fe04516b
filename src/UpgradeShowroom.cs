// Showroom model of a transformer upgrade: SetActive shows all its parts again, so the TransformToTank that CarShowRoom sends next plays from the robot form.
using UnityEngine;

public class UpgradeShowroom : MonoBehaviour
{
	public void SetActive()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(true);
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = true;
	}
}
