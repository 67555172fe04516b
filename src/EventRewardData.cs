// An event reward waiting to be claimed; a struct, because EventManager reads its field before ever assigning it (empty evenName = none).
public struct EventRewardData
{
	public string evenName;
	public string eventID;
	public RewardEnum rewardType;
	public int rewardValue;
	public int playerRank;
	public int score;
}
