/// <summary>
/// Arena reward tabs; ArenaReward.tabType holds one as an int, which ArenaRewardManager compares
/// against.
/// </summary>
public enum ArcadeRewardTabType
{
    WeeklyReward,
}
