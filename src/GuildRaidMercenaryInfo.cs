using System;

/// <summary>
/// The heroes the player lends to the guild raid, one per day of the week
/// (GuildRaidManager.guildRaidMercenaryInfo); -1 for a day without one.
/// </summary>
public class GuildRaidMercenaryInfo
{
    public const int DayCount = 7;

    /// <summary>
    /// Hero instance ids indexed by DayOfWeek (Sunday 0 to Saturday 6).
    /// </summary>
    public long[] mercenaryIds = CreateEmpty();

    public void SetGuildRaidMercenaryIDAtDay(DayOfWeek day, long crsIdx)
    {
        int index = (int)day;
        if (index < 0 || index >= DayCount)
            return;
        mercenaryIds[index] = crsIdx;
    }

    /// <summary>
    /// The hero lent on a day; -1 when none.
    /// </summary>
    public long GetGuildRaidMercenaryIDAtDay(DayOfWeek day)
    {
        int index = (int)day;
        if (index < 0 || index >= DayCount)
            return Global.INVALID_VALUE;
        return mercenaryIds[index];
    }

    private static long[] CreateEmpty()
    {
        long[] ids = new long[DayCount];
        for (int i = 0; i < ids.Length; i++)
            ids[i] = Global.INVALID_VALUE;
        return ids;
    }
}
