using System;

/// <summary>
/// The achievement table (Tables/AchieveDataManager.json).
/// </summary>
public class AchieveDataManager
{
    public static AchieveDataManager instance = new AchieveDataManager();

    public AchieveData[] data;

    public AchieveDataManager()
    {
        data = GameTable.Load<AchieveData>("AchieveDataManager");
    }

    /// <summary>
    /// The row of an achievement (its hex code as a number); null when the table has none.
    /// </summary>
    public AchieveData GetDataByManagedAchievementId(int managedAchievementId)
    {
        return Array.Find(data, row => row.managedAchievementId == managedAchievementId);
    }
}
