/// <summary>
/// Guild raid mercenary setting sent by SET_HIRED_GUILD.
/// </summary>
public class GuildRaidHiredSoldierInfo
{
    /// <summary>
    /// The hero lent on each weekday (indexed by DayOfWeek), -1 for none.
    /// </summary>
    public long[] crs_idx_list;
}
