/// <summary>
/// Holds one ranking entry's race, score, rank, tier and display name.
/// </summary>
public class RankingVO
{
	private int race;
	private int score;
	private int rank;
	private RankTier level; // 랭킹 Tier
	
	private string name = string.Empty;
	
	public RankingVO()
	{
	}
	
	public string Name
	{
		set {name = value;} 
	    get	
	    {
		    // Only the getter truncates: a 20-character name reads back as its first 16 characters
		    // plus "...", 19 in all, while the stored name stays whole.
		    if(name.Length >16)
			    return name.Substring(0,16) + "...";
			return name;
	    }
	}			
	public int Race
	{
		set {race = value;} 
		get { return race; }
	}	
	public int Score
	{
		set { score = value; } 
		get { return score; }
	}	
	public int Rank
	{
		set {rank = value;} 
		get { return rank; }
	}	
	public RankTier Level
	{
		set {level = value;} 
		get { return level; }
	}		
}
