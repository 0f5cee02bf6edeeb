/// <summary>
/// A guild member of the guild raid ranking as GuildRaidRankManager keeps it, copied from the
/// reply's entry; a member already kept (by friend_idx) is updated in place.
/// </summary>
public class GuildRaidGuildMemberRankInfo : GuildRaidMemberRankingList
{
    public GuildRaidGuildMemberRankInfo()
    {
    }

    public GuildRaidGuildMemberRankInfo(GuildRaidMemberRankingList info)
    {
        Update(info);
    }

    public void Update(GuildRaidMemberRankingList info)
    {
        if (info == null)
            return;

        friend_idx = info.friend_idx;
        rank = info.rank;
        nick_name = info.nick_name;
        lord_level = info.lord_level;
        score = info.score;
    }
}
