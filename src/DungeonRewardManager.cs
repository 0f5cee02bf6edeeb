using System;

/// <summary>
/// The dungeon reward table (Tables/DungeonRewardManager.json), by dungeon.
/// </summary>
public class DungeonRewardManager
{
    public static DungeonRewardManager instance = new DungeonRewardManager();

    public DungeonReward[] data;

    public DungeonRewardManager()
    {
        data = GameTable.Load<DungeonReward>("DungeonRewardManager");
    }

    /// <summary>
    /// The reward row of a dungeon. A dungeon the table lacks gives nothing: a row of its own whose
    /// rewardDaily is invalid.
    /// </summary>
    public static DungeonReward GetData(int dgId)
    {
        DungeonReward reward = Array.Find(instance.data, row => row.dgId == dgId);
        if (reward != null)
            return reward;

        reward = new DungeonReward();
        reward.dgId = dgId;
        return reward;
    }
}
