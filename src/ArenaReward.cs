/// <summary>
/// A row of the arena reward table (ArenaRewardManager): the reward of one league in one reward
/// tab (tabType, an ArcadeRewardTabType). rewradCode01 is the id of its contents reward
/// (ContentsRewardTable).
/// </summary>
public class ArenaReward
{
    public int tabType;
    public int league = Global.INVALID_VALUE;
    public string rewardTitle;
    public int rewradCode01;
}
