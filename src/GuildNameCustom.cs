/// <summary>
/// A row of the guild name change table (GuildNameCustomManager): customCost is the cash a
/// guild name change costs.
/// </summary>
public class GuildNameCustom
{
    public int customCost;
}
