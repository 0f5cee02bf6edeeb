/// <summary>
/// A guild's emblem: the panel (background) and the logo drawn on it, as the mark windows draw
/// them.
/// </summary>
public class GuildMarkData
{
    public short panel;
    public short logo;

    public GuildMarkData()
    {
    }

    public GuildMarkData(short panel, short logo)
    {
        this.panel = panel;
        this.logo = logo;
    }
}
