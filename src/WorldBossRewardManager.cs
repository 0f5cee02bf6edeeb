using System;

/// <summary>
/// The world boss reward table (Tables/WorldBossRewardManager.json): the rewards a world boss
/// activity (a rescue, a contribution) can give, three to a row, each a ServerResourceType with
/// its value (an amount, or the hex form of an item or monster id) and its second value (a rank).
/// </summary>
public class WorldBossRewardManager
{
    public static WorldBossRewardManager instance = new WorldBossRewardManager();

    public WorldBossRewardData[] data;

    public WorldBossRewardManager()
    {
        data = GameTable.Load<WorldBossRewardData>("WorldBossRewardManager");
    }

    /// <summary>
    /// The reward with that id; null when the table has none.
    /// </summary>
    public static WorldBossReward GetData(int rewardId)
    {
        return Array.Find(instance.data, row => row.rewardId == rewardId);
    }
}
