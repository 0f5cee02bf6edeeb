/// <summary>
/// A row of the world boss reward table (Tables/WorldBossRewardManager.json): a reward and its id
/// (the reward_id of a world boss reply, read from its hex form).
/// </summary>
public class WorldBossRewardData : WorldBossReward
{
    public int rewardId;
}
