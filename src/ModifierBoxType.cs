// The kinds of pickup box on a track; homing/drop/_global equal their SkillForm, nitro/gun follow it, 7 and 8 are ModifierBox's trap codes.
public enum ModifierBoxType
{
	none = 0,
	homing = 1,
	drop = 2,
	_global = 3,
	nitro = 5,
	gun = 6,
	random = 9,
	fake = 10
}
