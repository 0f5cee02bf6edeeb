/// <summary>
/// Guild raid ranking a request asks for (req_type).
/// </summary>
public enum GuildRaidGuildRankType
{
    TodayGuildRank,
    WeekGuildRank,
}
