/// <summary>
/// A row of the infinity dungeon schedule table (InfinityDungeonScheduleManager): which stage a
/// dungeon plays in a month. The server overwrites rows of the current month.
/// </summary>
public class InfinityDungeonSchedule
{
    public byte stageMonth;
    public int dgId;
    public int stageId;
    public byte endTurn;
    public int extraLevel;
    public byte extraSkillLevel;
    public byte monsterFirstTurn;
}
