using System;

/// <summary>
/// The world boss shipyard table (Tables/ShipyardDataManager.json): ship repair by world and
/// shipyard level.
/// </summary>
public class ShipyardDataManager
{
    public static ShipyardDataManager instance = new ShipyardDataManager();

    public ShipyardData[] data;

    public ShipyardDataManager()
    {
        data = GameTable.Load<ShipyardData>("ShipyardDataManager");
    }

    /// <summary>
    /// The repair of a world boss world at a shipyard level; null when the table has none.
    /// </summary>
    public static ShipyardData GetRepairData(byte worldType, int level)
    {
        return Array.Find(instance.data, row => row.worldType == worldType && row.level == level);
    }
}
