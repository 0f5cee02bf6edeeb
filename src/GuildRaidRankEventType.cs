/// <summary>
/// Outcomes of guild raid ranking requests: member, this week, last week, or failure.
/// </summary>
public enum GuildRaidRankEventType
{
    GuildMemberSucceeded,
    GuildThisWeekSucceeded,
    GuildLastWeekSucceeded,
    Fail,
}
