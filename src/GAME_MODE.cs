// Game modes; the Parse event data stores them as ints ("gameMode").
public enum GAME_MODE
{
	RACE = 0,
	DEATHMATCH = 1
}
