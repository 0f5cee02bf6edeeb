/// <summary>
/// A row of the dungeon reward table (DungeonRewardManager), by dungeon. rewardDaily is the
/// once-a-day reward, invalid when the dungeon has none.
/// </summary>
public class DungeonReward
{
    public int dgId;
    public int rewardDaily = -1;
}
