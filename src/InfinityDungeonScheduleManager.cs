/// <summary>
/// The infinity dungeon schedule table (Tables/InfinityDungeonScheduleManager.json): which stage
/// each dungeon plays in each month. The server's schedule overwrites the current month's rows.
/// </summary>
public class InfinityDungeonScheduleManager
{
    public static InfinityDungeonScheduleManager instance = new InfinityDungeonScheduleManager();

    public InfinityDungeonSchedule[] data;

    public InfinityDungeonScheduleManager()
    {
        data = GameTable.Load<InfinityDungeonSchedule>("InfinityDungeonScheduleManager");
    }
}
