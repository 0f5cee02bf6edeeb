using System;

/// <summary>
/// The dungeon table (Tables/DungeonDataManager.json), by dgId (the dungeon's hex code as a
/// number: the region's code followed by three hex digits).
/// </summary>
public class DungeonDataManager
{
    public static DungeonDataManager instance = new DungeonDataManager();

    public DungeonData[] data;

    public DungeonDataManager()
    {
        data = GameTable.Load<DungeonData>("DungeonDataManager");
    }

    /// <summary>
    /// The row of a dungeon; null when the table has none.
    /// </summary>
    public static DungeonData GetData(int dgId)
    {
        return Array.Find(instance.data, row => row.dgId == dgId);
    }

    /// <summary>
    /// The first row whose column at valueIndex (0: dgId) holds value; null when none does.
    /// </summary>
    public static DungeonData GetDataWithValue(int valueIndex, object value)
    {
        return GameTable.FindWithValue(instance.data, valueIndex, value);
    }
}
