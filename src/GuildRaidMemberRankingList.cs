/// <summary>
/// One guild member of a guild raid member ranking as the server sends it (rank_list). rank comes
/// zero-based and is made one-based by the client before it is kept.
/// </summary>
public class GuildRaidMemberRankingList
{
    public long friend_idx = -1;
    public int rank;
    public string nick_name = string.Empty;
    public int lord_level;
    public long score;
}
