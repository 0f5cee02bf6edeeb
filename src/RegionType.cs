/// <summary>
/// Kind of a region (the region table's regionType); Count is one past the last kind and stands
/// for no region.
/// </summary>
public enum RegionType
{
    None,
    Normal,
    WorldMap,
    Tutorial,
    DailyDungeon,
    LostIsland,
    InfinityDungeon,
    GuildRaid,
    Defense,
    ArcadeDungeon,
    NightmareDungeon,
    WorldBossDungeon,
    TicketDungeon,
    TOGEventDungeon,
    StubbornSnail,
    Count,
}
