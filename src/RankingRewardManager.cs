/*
 * Static helpers for weekly ranking rewards: they record a tier reward as earned for a week and
 * convert between reward amounts, indexes and a rank-and-league index.
 */
using UnityEngine;

public class RankingRewardManager : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public static void OnReceiveRankingReward(int rank, RankTier tier, bool isPromotingTier, int weekNumber)
	{
		// A reward is recorded only on promotion and only if it was not already earned for that
		// tier and week.
		if (PlayerData.GetRankRewardErned(tier, weekNumber) == false && isPromotingTier == true) {
			PlayerData.SetRankRewardErned(tier, weekNumber);
		}
	}

	public static int RewardValueIndex(int rewardValue)
	{
		// This reverses RewardValue, so 150 gives 2; integer division makes 75 give 0 and values
		// under 50 give -1.
		return (rewardValue / 50) - 1;
	}

	public static int RewardValue(int index)
	{
		return (index + 1) * 50;
	}

	public static int RewardIndexByLeagueAndRank(RankTier league, int rank)
	{
		// Ranks 3, 2 and 1 map to 0, 1 and 2, and any other rank gives 0; the league then adds its
		// offset, so rank 1 in GOLD gives 2 + 2 = 4.
		int index = 0;

		switch(rank)
		{
		case 3:
			index = 0;
			break;
			
		case 2:
			index = 1;
			break;
			
		case 1:
			index = 2;
			break;
		}
		
		switch(league)
		{
		case RankTier.SILVER:
			index += 1;
			break;
			
		case RankTier.GOLD:
			index += 2;
			break;
			
		case RankTier.DIAMOND:
			index += 3;
			break;
		}

		return index;

	}
}
