/// <summary>
/// A row of the dungeon mission table, keyed by dungeon id.
/// </summary>
public class MissionData
{
    public int dgId;
    public int submissionNo;
    /// <summary>
    /// Valid when the sub mission forbids reviving.
    /// </summary>
    public int reviveOff;
    public int turnlimit;
}
