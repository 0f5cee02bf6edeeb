/// <summary>
/// What the client knows of the lord being visited (a friend or a PVP opponent) that the lord
/// managers do not keep: the guild the lord belongs to, from the guild reply of the visit.
/// </summary>
public class VisitManager
{
    public static VisitManager instance = new VisitManager();

    /// <summary>
    /// The lord visited, -1 before any visit.
    /// </summary>
    public long visitLordIdx = -1;

    /// <summary>
    /// The visited lord's guild; null when the lord is in none.
    /// </summary>
    public GuildInfo visitMemberGuildInfo;

    /// <summary>
    /// Keeps the guild of the lord about to be shown. A reply without a guild, or one with an
    /// invalid guild index, means the lord is in no guild.
    /// </summary>
    public void SetVisitMemberGuildInfo(long lordIdx, GuildInfo guildInfo)
    {
        visitLordIdx = lordIdx;

        if (guildInfo == null || Global.IsInvalidValue(guildInfo.guild_idx))
        {
            visitMemberGuildInfo = null;
            return;
        }
        visitMemberGuildInfo = guildInfo;
    }
}
