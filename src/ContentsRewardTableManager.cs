/*
 * Loads the reward rows once, as the static instance is built, and finds a row by rewardId.
 */
using System;

/// <summary>
/// The contents reward table (Tables/ContentsRewardTableManager.json), by rewardId.
/// </summary>
public class ContentsRewardTableManager
{
    public static ContentsRewardTableManager instance = new ContentsRewardTableManager();

    public ContentsRewardTable[] data;

    public ContentsRewardTableManager()
    {
        data = GameTable.Load<ContentsRewardTable>("ContentsRewardTableManager");
    }

    public static ContentsRewardTable GetRewardByRewardID(int rewardId)
    {
        // First match wins; null when no row has the id.
        return Array.Find(instance.data, row => row.rewardId == rewardId);
    }
}
