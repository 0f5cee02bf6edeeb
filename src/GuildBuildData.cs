/// <summary>
/// The guild the player is founding (GuildSystemManager.guildBuildData): its name and emblem and
/// the gold founding costs, filled by the founding window before REQ_ESTABLISH_GUILD is sent. The
/// reply carries no lord info, so the gold is taken off locally by requireGold.
/// </summary>
public class GuildBuildData
{
    public string guildName = string.Empty;
    public short emblemPanel;
    public short emblemLogo;
    public int requireGold;
}
