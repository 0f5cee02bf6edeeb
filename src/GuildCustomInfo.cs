/// <summary>
/// A guild as the guild screens keep it (GuildSystemManager.guilduserinfo.guildInfo): copied from
/// the reply's GuildInfo, with the guild's emblem.
/// </summary>
public class GuildCustomInfo
{
    public long guild_idx = -1;
    public string guild_name = string.Empty;
    /// <summary>
    /// The emblem's panel and logo as last chosen (REQ_ESTABLISH_GUILD, GUILD_MARK).
    /// </summary>
    public short guild_emblem_panel;
    public short guild_emblem_logo;

    public GuildCustomInfo()
    {
    }

    public GuildCustomInfo(GuildInfo info)
    {
        Update(info);
    }

    /// <summary>
    /// Takes what the reply's guild info holds; the emblem stays as it is.
    /// </summary>
    public void Update(GuildInfo info)
    {
        if (info == null)
            return;

        guild_idx = info.guild_idx;
        guild_name = info.guild_name ?? string.Empty;
        guild_emblem_panel = info.guild_emblem_panel;
        guild_emblem_logo = info.guild_emblem_logo;
    }

    public void SetGuildMark(short panel, short logo)
    {
        guild_emblem_panel = panel;
        guild_emblem_logo = logo;
    }

    /// <summary>
    /// The emblem as the mark windows take it.
    /// </summary>
    public GuildMarkData ParsingGuildMarkData()
    {
        return new GuildMarkData(guild_emblem_panel, guild_emblem_logo);
    }
}
