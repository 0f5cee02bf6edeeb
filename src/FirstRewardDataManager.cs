using System;

/// <summary>
/// The first clear reward table (Tables/FirstRewardDataManager.json), by dungeon.
/// </summary>
public class FirstRewardDataManager
{
    public static FirstRewardDataManager instance = new FirstRewardDataManager();

    public FirstRewardData[] data;

    public FirstRewardDataManager()
    {
        data = GameTable.Load<FirstRewardData>("FirstRewardDataManager");
    }

    /// <summary>
    /// The first clear reward of a dungeon; null for a dungeon without one.
    /// </summary>
    public static FirstRewardData GetData(int dgId)
    {
        return Array.Find(instance.data, row => row.dgId == dgId);
    }
}
