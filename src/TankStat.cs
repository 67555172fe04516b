/*
 * Holds one tank's stats, seeded from the Common tables by tank number and upgrade level.
 * RandomStatGain pays for an upgrade, then adds 10 to max HP, attack or cooldown reduction, picked
 * by Utility.RandomedAction from a list of each stat's remaining room in tens. CanGainStat caps
 * the total gains, and GetUpgradePrice and IsRequireScrewToUpgrade choose between gold and screws
 * by upgradeTimes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TankStat {

	public int tankNumber;
	public int tankUpgrade;

	public int currentMaxHP;
	public int baseMaxHP;
	/// <summary>
	/// The temp fields copy the current values at each RandomStatGain, then receive the same +10 as
	/// the chosen stat.
	/// </summary>
	public int tempMaxHP;

	public int currentAccel;

	public int currentAttack;
	public int baseAttack;
	public int tempAttack;

	public int currentHandling;

	public int currentCooldownReduction;
	public int baseCooldownReduction;
	public int tempCooldownReduction;

	public int upgradeTimes;
	
	public int maxMaxHP = 100;
	public int maxAttack = 100;
	public int maxCooldownReduction = 50;

	public TankStat (int _tankNumber, int _upgradeNumber) {
		tankNumber = _tankNumber;
		tankUpgrade = _upgradeNumber;

        // tankNumber is 1-based, while the table rows start at 0.
        int cTN = tankNumber - 1;
		baseMaxHP = Common.HealthCars[cTN][tankUpgrade];
		baseAttack = Common.AttackCars[cTN][tankUpgrade];
		baseCooldownReduction = 0;
		
		currentMaxHP = baseMaxHP;
		currentAccel = Common.AccelCars[cTN][tankUpgrade];
		currentAttack = baseAttack;
		currentHandling = Common.HandlingCars[cTN][tankUpgrade];
		currentCooldownReduction = baseCooldownReduction;
	}

	/// <summary>
	/// Adds a bonus according to attack gained over base: under 30 adds nothing, 30–59 adds 10, 60
	/// or more adds 20. Example: base 40 and current 100 give a gain of 60, so the result is 120.
	/// </summary>
	public int FinalCurrentAttack {
		get {
			if (currentAttack - baseAttack < 30) {
				return currentAttack;
			}
			else if (currentAttack - baseAttack < 60) {
				return currentAttack + 10;
			}
			else {
				return currentAttack + 20;
			}
		}
	}

	/// <summary>
	/// Returns false once the gains total 12 tens across the three stats, or when no stat has 10
	/// points of room left. Example: maxAttack 100 and currentAttack 95 give (5)/10 = 0 room for
	/// attack.
	/// </summary>
	public bool CanGainStat () {
		
		int d1 = (currentMaxHP - baseMaxHP)/10;
		int d2 = (currentAttack - baseAttack)/10;
		int d3 = (currentCooldownReduction - baseCooldownReduction)/10;

		if (d1 + d2 + d3 >= 12) {
			return false;
		}

		d1 = (maxMaxHP - currentMaxHP)/10;
		d2 = (maxAttack - currentAttack)/10;
		d3 = (maxCooldownReduction - currentCooldownReduction)/10;

		if (d1 + d2 + d3 == 0) {
			return false;
		}

		return true;
	}
    
	public void RandomStatGain () {
		int upgradePrice = GetUpgradePrice();
		// The price is read before upgradeTimes increments, so it matches the upgrade being
		// bought.
		if (!IsRequireScrewToUpgrade()) {
			GameManager.Gold -= upgradePrice;
			GameManager.ForCheckGold -= upgradePrice;
		}
		else {
			GameManager.Screws -= upgradePrice;
		}

		// Each weight is the room left in whole tens; a capped stat gets weight 0.
		int d1 = (maxMaxHP - currentMaxHP)/10;
		int d2 = (maxAttack - currentAttack)/10;
		int d3 = (maxCooldownReduction - currentCooldownReduction)/10;

		List<int> list = new List<int>();
		list.Add(d1);
		list.Add(d2);
		list.Add(d3);

		tempMaxHP = currentMaxHP;
		tempAttack = currentAttack;
		tempCooldownReduction = currentCooldownReduction;

		int result = Utility.RandomedAction(list);

		switch (result) {
		case 0:
			tempMaxHP += 10;
			currentMaxHP += 10;
			break;

		case 1:
			tempAttack += 10;
			currentAttack += 10;
			break;

		case 2:
			tempCooldownReduction += 10;
			currentCooldownReduction += 10;
			break;
		}

		upgradeTimes++;
	}

	public int GetUpgradePrice () {

		// Upgrades 0–6 (seven in all) cost gold and later ones cost screws; the tables are read
		// from index 1, one past upgradeTimes.
		if (upgradeTimes < 7) {
			return Common.UpgradeGoldPrices[upgradeTimes+1];
		}
		else {
			return Common.UpgradeScrewPrices[upgradeTimes+1];
		}
	}

	public bool IsRequireScrewToUpgrade () {
		if (upgradeTimes < 7) {
			return false;
		}
		else {
			return true;
		}
	}
}
