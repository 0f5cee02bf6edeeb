/// <summary>
/// How many times something limited (a shop item, a mercenary friend, a daily reward) was used in
/// the current period. key is the counted thing's id (shop id, friend lord_idx, table code).
/// </summary>
public class LimitCountInfo
{
    public LimitCountType limitCountType;
    public LimitCountPeriodType periodType;
    public long key;
    public int usedCount;

    public LimitCountInfo()
    {
    }

    public LimitCountInfo(LimitCountType limitCountType, LimitCountPeriodType periodType, long key)
    {
        this.limitCountType = limitCountType;
        this.periodType = periodType;
        this.key = key;
        usedCount = 0;
    }

    /// <summary>
    /// The server reports each use of a counted thing as one daily count entry (type and code, no
    /// total), so every report of this count's type adds one use.
    /// </summary>
    public void UpdateLimitCount(DailyCountInfo info)
    {
        if (info == null || info.daily_type != limitCountType)
            return;

        usedCount++;
    }
}
