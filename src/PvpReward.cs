/// <summary>
/// A row of the PVP season reward table (PvpRewardManager). A ranking row (rewardType a
/// PVPRewardType) is for a rank (RankConst) or a rank rate in percent (RankRate) from minValue
/// to maxValue; a grade row (rewardType -1) is the reward of one grade. rewardCode01..04 are
/// contents rewards (ContentsRewardTable ids, -1 for none); the description lists the rewards
/// joined by " + ".
/// </summary>
public class PvpReward
{
    public int rewardId;
    public int rewardType = Global.INVALID_VALUE;
    public int minValue;
    public int maxValue;
    public int grade = Global.INVALID_VALUE;
    public int rewardCode01 = Global.INVALID_VALUE;
    public int rewardCode02 = Global.INVALID_VALUE;
    public int rewardCode03 = Global.INVALID_VALUE;
    public int rewardCode04 = Global.INVALID_VALUE;
    public string description;
}
