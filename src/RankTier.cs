// Ranking leagues; the server sends the int and it indexes the 4-entry league atlases.
public enum RankTier
{
	BRONZE = 0,
	SILVER = 1,
	GOLD = 2,
	DIAMOND = 3
}
