/// <summary>
/// Reward item and count for the rank range startRank to endRank.
/// </summary>
public class BossraidRewardInfo
{
	public int startRank;
	public int endRank;
	public int itemInfoNo;
	public int itemCnt;
}
