// The form a weapon is fired in; its int shares NetworkControllerManager.ModifierCollision's code space with ModifierBoxType and the trap codes 7 and 8.
public enum SkillForm
{
	Normal = 0,
	Homing = 1,
	Drop = 2,
	Global = 3,
	MachineGun = 4
}
