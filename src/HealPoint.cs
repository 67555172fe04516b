// A heal pickup on a deathmatch track: a car that drives through takes it (Car then heals 20) and it comes back after reappearTime seconds.
using UnityEngine;
using System.Collections;

public class HealPoint : MonoBehaviour
{
	public float reappearTime = 15f;
	private bool hasHeal = true;

	public bool HasHeal()
	{
		return hasHeal;
	}

	public void OnActive(Car car)
	{
		if (!hasHeal)
			return;
		hasHeal = false;
		Show(false);
		StartCoroutine(IEReappear());
	}

	IEnumerator IEReappear()
	{
		yield return new WaitForSeconds(reappearTime);
		hasHeal = true;
		Show(true);
	}

	// While taken, the pickup is hidden and its trigger is off, so no car heals from it.
	void Show(bool shown)
	{
		if (collider != null)
			collider.enabled = shown;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = shown;
	}
}
