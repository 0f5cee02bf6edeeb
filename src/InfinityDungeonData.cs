/// <summary>
/// A row of the infinity dungeon table (InfinityDungeonDataManager); the server overwrites the
/// rows in order.
/// </summary>
public class InfinityDungeonData
{
    public int stageId;
    public string mapPrefeb;
    public byte miNo;
}
