/// <summary>
/// Clear state of one region: how many of its dungeons were cleared today and, for the level
/// shown, how far the region is cleared (0 to 1, set by DungeonManager.UpdateRegionClearData).
/// </summary>
public class RegionClear
{
    public int regionId;
    public int clearCount;
    public float progressRate;

    public RegionClear()
    {
    }

    public RegionClear(int regionId)
    {
        this.regionId = regionId;
    }

    /// <summary>
    /// A RegionClear daily count entry stands for one more clear of this region; entries of
    /// another type or region are ignored.
    /// </summary>
    public void UpdateRegionClearCount(DailyCountInfo info)
    {
        if (info == null || info.daily_type != LimitCountType.RegionClear)
            return;
        if (DataFunc.ConvertHexU32(info.daily_code) != regionId)
            return;

        clearCount++;
    }
}
