/*
 * Shows a car's upgrade parts in the showroom by toggling child objects, with extra handling for
 * upgrades listed in transformerUpgrades.
 */
using UnityEngine;

public class CarShowRoom : MonoBehaviour {
	public int[] transformerUpgrades;
	public Transform[] upgrades;
	public bool wasUnlock = true;
	
	public void SetActive(int upgradeNumber, bool shouldActive) {
		// Deactivation, or an upgrade not listed in transformerUpgrades, only toggles the object.
		// Activating a listed upgrade also runs its UpgradeShowroom, if present, and broadcasts
		// TransformToTank to this object and its children, with no receiver required.
		if (System.Array.IndexOf(transformerUpgrades, upgradeNumber) < 0 || !shouldActive) {
			upgrades[upgradeNumber].gameObject.SetActive(shouldActive);
		} else {
			upgrades[upgradeNumber].gameObject.SetActive(true);
			UpgradeShowroom upgradeShowroom = upgrades[upgradeNumber].GetComponent<UpgradeShowroom>();
			if (upgradeShowroom != null) {
				upgradeShowroom.SetActive();
			}
			BroadcastMessage("TransformToTank", SendMessageOptions.DontRequireReceiver);
		}
	}
}
