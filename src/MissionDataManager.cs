using System;

/// <summary>
/// The dungeon mission table (Tables/MissionDataManager.json), by dungeon.
/// </summary>
public class MissionDataManager
{
    public static MissionDataManager instance = new MissionDataManager();

    public MissionData[] data;

    public MissionDataManager()
    {
        data = GameTable.Load<MissionData>("MissionDataManager");
    }

    /// <summary>
    /// The mission of a dungeon; null for a dungeon without one.
    /// </summary>
    public static MissionData GetData(int dgId)
    {
        return Array.Find(instance.data, row => row.dgId == dgId);
    }
}
