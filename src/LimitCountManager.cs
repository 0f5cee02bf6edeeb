using System.Collections.Generic;

/// <summary>
/// How often limited things were used in their current period: shop products bought, friends
/// hired as mercenaries, daily rewards taken. One LimitCountInfo per type and key. The server
/// reports each use as a daily count (type and hex code); those counts last for the day and are
/// cleared by ResetDaliyData before the server sends the new day's counts.
/// </summary>
public class LimitCountManager
{
    public static LimitCountManager instance = new LimitCountManager();

    public List<LimitCountInfo> limitCounts = new List<LimitCountInfo>();

    /// <summary>
    /// The key a daily count is kept under. DailyReward counts are kept under the hex form of the
    /// dungeon id (DataFunc.ConvertDecToHex), as the dungeon list looks them up; every other count
    /// under the id its hex code stands for (a shop id, a friend's lord_idx …).
    /// </summary>
    public static long GetKey(DailyCountInfo dailyCount)
    {
        long id = DataFunc.ConvertHexU64(dailyCount.daily_code);
        if (dailyCount.daily_type == LimitCountType.DailyReward && id >= 0 && id <= int.MaxValue)
        {
            try
            {
                return DataFunc.ConvertDecToHex((int)id);
            }
            catch (System.FormatException)
            {
                // An id with A-F digits has no hex form: it is kept under the id.
            }
        }
        return id;
    }

    /// <summary>
    /// One more use reported by the server: added to the count of its type and code, or a new
    /// count of 1 for the day.
    /// </summary>
    public void AddLimitCount(DailyCountInfo dailyCount)
    {
        if (dailyCount == null)
            return;

        long key = GetKey(dailyCount);
        LimitCountInfo info = GetLimitCountInfo(dailyCount.daily_type, key);
        if (info != null)
        {
            info.UpdateLimitCount(dailyCount);
            return;
        }

        info = new LimitCountInfo(dailyCount.daily_type, LimitCountPeriodType.Daily, key);
        info.usedCount = 1;
        limitCounts.Add(info);
    }

    /// <summary>
    /// Uses counted here (a mercenary hired …): added to the count of the same type and key, or
    /// kept as a new count.
    /// </summary>
    public void AddLimitCount(LimitCountInfo limitCount)
    {
        if (limitCount == null)
            return;

        LimitCountInfo info = GetLimitCountInfo(limitCount.limitCountType, limitCount.key);
        if (info == null)
        {
            limitCounts.Add(limitCount);
            return;
        }
        if (ReferenceEquals(info, limitCount))
            return;

        info.usedCount += limitCount.usedCount;
        if (info.periodType == LimitCountPeriodType.None)
            info.periodType = limitCount.periodType;
    }

    /// <summary>
    /// The first count of a type, null when there is none.
    /// </summary>
    public LimitCountInfo GetLimitCountInfo(LimitCountType type)
    {
        return limitCounts.Find(info => info.limitCountType == type);
    }

    /// <summary>
    /// The count of a type and key, null when there is none.
    /// </summary>
    public LimitCountInfo GetLimitCountInfo(LimitCountType type, long key)
    {
        return limitCounts.Find(info => info.limitCountType == type && info.key == key);
    }

    /// <summary>
    /// Uses of a type and key in the current period; 0 when none is known.
    /// </summary>
    public int GetLimitCount(LimitCountType type, long key)
    {
        LimitCountInfo info = GetLimitCountInfo(type, key);
        return info != null ? info.usedCount : 0;
    }

    /// <summary>
    /// A new period began: the counts of that period are dropped. Daily and Day are both the
    /// day's counts, so either clears both.
    /// </summary>
    public void ResetDaliyData(LimitCountPeriodType periodType)
    {
        bool isDay = periodType == LimitCountPeriodType.Daily || periodType == LimitCountPeriodType.Day;
        limitCounts.RemoveAll(info => info.periodType == periodType
            || (isDay && (info.periodType == LimitCountPeriodType.Daily || info.periodType == LimitCountPeriodType.Day)));
    }
}
