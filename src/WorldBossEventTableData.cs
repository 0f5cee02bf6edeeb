/// <summary>
/// A row of the world boss lobby event table (Tables/WorldBossEventTable.json): the event's id
/// (the hex event_code of a reply's event info, as a number) with what happens and the NPC line
/// shown.
/// </summary>
public class WorldBossEventTableData : WorldBossEventData
{
    public int eventId;
}
