/// <summary>
/// A guild of the guild raid ranking as GuildRaidRankManager keeps it. The reply's rank_list
/// entries are read into this type and copied into the kept one; a guild already kept (by
/// guild_idx) is updated in place.
/// </summary>
public class GuildRaidGuildRankInfo : GuildRankInfo
{
    public GuildRaidGuildRankInfo()
    {
    }

    public GuildRaidGuildRankInfo(GuildRankInfo info)
    {
        Update(info);
    }

    public void Update(GuildRankInfo info)
    {
        if (info == null)
            return;

        guild_idx = info.guild_idx;
        rank = info.rank;
        guild_name = info.guild_name;
        score = info.score;
    }
}
