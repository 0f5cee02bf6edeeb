/// <summary>
/// One guild of a guild raid ranking as the server sends it. rank comes zero-based and is made
/// one-based by the client before it is kept.
/// </summary>
public class GuildRankInfo
{
    public long guild_idx = -1;
    public int rank;
    public string guild_name = string.Empty;
    public long score;
}
