/// <summary>
/// The guild name change table (Tables/GuildNameCustomManager.json); its first row is the price of
/// a guild name change.
/// </summary>
public class GuildNameCustomManager
{
    public static GuildNameCustomManager instance = new GuildNameCustomManager();

    public GuildNameCustom[] data;

    public GuildNameCustomManager()
    {
        data = GameTable.Load<GuildNameCustom>("GuildNameCustomManager");
    }
}
