/// <summary>
/// A guild as the guild replies send it (guild_info, guild_list, guild_lists).
/// </summary>
public class GuildInfo
{
    public long guild_idx = -1;
    public string guild_name = string.Empty;
    public short guild_emblem_panel;
    public short guild_emblem_logo;
}
