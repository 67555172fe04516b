// Event reward kinds, parsed case-insensitively from the Parse event data.
public enum RewardEnum
{
	GOLD = 0,
	SCREW = 1,
	TANK = 2
}
