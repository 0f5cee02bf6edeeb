/// <summary>
/// A row of the arena reward table (ArenaRewardManager): the reward of one league.
/// rewradCode01 is the id of its contents reward (ContentsRewardTable).
/// </summary>
public class ArenaReward
{
    public string rewardTitle;
    public int rewradCode01;
}
