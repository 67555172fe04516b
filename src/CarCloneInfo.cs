/*
 * Holds a plain record of one car's identity, placement, health, mana and race progress; it has no
 * behavior.
 */
using UnityEngine;

public class CarCloneInfo {
	public int ownerSide;
	public int carNumber;
	public int carUpgrade;
	public Vector3 position;
	public Vector3 forward;
	public float currentHealth;
	public float currentMana;
	public int networkNumber;
	public string carName;
	public int nextImportantCheckPointIndex;
	public int lapNo;
}
