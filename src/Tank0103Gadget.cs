/*
 * Gives a car slow health regeneration and turns drops from other cars that hit it into a random
 * item.
 */
using UnityEngine;

/// <summary>
/// Regen health and block drop ammo
/// </summary>
public class Tank0103Gadget : TankGadgetBase
{
	float timeSinceLastRegen;
	float regenInterval = 10f;
	float regenPerTick = 2f;
	
	public override bool HaveBlockDropAmmo ()
	{
		return true;
	}

	public override void OnActivated (TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		// Only ammunition shot by another car is converted; the car's own drops are left alone.
		if(ammunition.Shooter != parent)
		{
			if(parent.IsMine())
			{
				GamePresentation.staticScript.AddNotifications("Converted a drop to our Weapon", false);
			}

			EffectManager.HideImmediately(ammunition.gameObject);
			parent.GainItem(ModifierBoxType.random, null);
            if (NetworkControllerManager.HaveConnected()){
                NetworkControllerManager.OnDropToModifierMultiplay(ammunition.NetworkUniqueID, parent._networkView.viewID);
            }
		}
	}

	public override void OnUpdate (float deltaTime)
	{
		timeSinceLastRegen += deltaTime;
		if(timeSinceLastRegen >= regenInterval)
		{
			parent.CurrentHealth += regenPerTick;
			// Subtracting keeps the overshoot, e.g. 10.3 s leaves 0.3 s toward the next 2-point
			// tick.
			timeSinceLastRegen -= regenInterval;
		}
	}
}
