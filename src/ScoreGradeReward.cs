/// <summary>
/// One reward of a dungeon score grade (or coocoo box), made from the server's RewardObject.
/// </summary>
public class ScoreGradeReward
{
    public ServerResourceType serverResourceType;
    public RewardType rewardType;
    public string code;
    public int count;
    public int level;

    public ScoreGradeReward(RewardObject reward)
    {
        serverResourceType = reward.reward_type;
        rewardType = EnumFunctions.instance.GetRewardType(reward.reward_type);
        code = reward.code;
        count = reward.count;
        level = reward.level;
    }
}
