using System;

/// <summary>
/// The region table (Tables/RegionDataManager.json), by regionId.
/// </summary>
public class RegionDataManager
{
    public static RegionDataManager instance = new RegionDataManager();

    public RegionData[] data;

    public RegionDataManager()
    {
        data = GameTable.Load<RegionData>("RegionDataManager");
    }

    /// <summary>
    /// The row of a region; null when the table has none.
    /// </summary>
    public static RegionData GetData(int regionId)
    {
        return Array.Find(instance.data, row => row.regionId == regionId);
    }
}
