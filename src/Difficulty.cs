// Daily mission difficulty levels (DailyMission.SetDifficulty takes the int; 0 is easy).
public enum Difficulty
{
	MEDIUM = 1,
	VERY_DIFFICULT = 3
}
