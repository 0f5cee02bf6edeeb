/// <summary>
/// A world boss lobby event of a cycle, with its table row.
/// </summary>
public class WorldBossEventInfo
{
    public int eventNo;
    public int cycleNo;
    public WorldBossEventData data;
}
