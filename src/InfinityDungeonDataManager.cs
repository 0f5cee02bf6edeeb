/// <summary>
/// The infinity dungeon stage table (Tables/InfinityDungeonDataManager.json). Its rows keep the
/// table's order: the server's stage list overwrites them position by position.
/// </summary>
public class InfinityDungeonDataManager
{
    public static InfinityDungeonDataManager instance = new InfinityDungeonDataManager();

    public InfinityDungeonData[] data;

    public InfinityDungeonDataManager()
    {
        data = GameTable.Load<InfinityDungeonData>("InfinityDungeonDataManager");
    }
}
