using System;

/// <summary>
/// The creature table (Tables/CreatureDataManager.json): heroes, the lord and monsters, by
/// creatureId (the creature's hex code as a number).
/// </summary>
public class CreatureDataManager
{
    public static CreatureDataManager instance = new CreatureDataManager();

    public CreatureData[] data;

    public CreatureDataManager()
    {
        data = GameTable.Load<CreatureData>("CreatureDataManager");
    }

    /// <summary>
    /// The row of a creature id; null when the table has none (-1 stands for a creature without
    /// data, such as a merchant).
    /// </summary>
    public static CreatureData GetData(int creatureId)
    {
        return Array.Find(instance.data, row => row.creatureId == creatureId);
    }

    /// <summary>
    /// The row of a data id as other tables hold it (the arena week lists): a creature id.
    /// </summary>
    public static CreatureData GetDataAtDataId(int dataId)
    {
        return GetData(dataId);
    }
}
