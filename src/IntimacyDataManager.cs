using System;

/// <summary>
/// The intimacy table (Tables/IntimacyDataManager.json): each hero's partner heroes.
/// </summary>
public class IntimacyDataManager
{
    public static IntimacyDataManager instance = new IntimacyDataManager();

    public IntimacyData[] data;

    public IntimacyDataManager()
    {
        data = GameTable.Load<IntimacyData>("IntimacyDataManager");
    }

    /// <summary>
    /// The partner hero of a hero's friendly slot (0 to 2); -1 when the slot has none. A hero of
    /// another grade than the row's shares the row of its kind.
    /// </summary>
    public static int GetCreatureIDAtIndex(int creatureId, int index)
    {
        IntimacyData row = Array.Find(instance.data, element => element.creatureId == creatureId);
        if (row == null)
        {
            CreatureData creature = CreatureDataManager.GetData(creatureId);
            if (creature != null)
            {
                row = Array.Find(instance.data, element =>
                {
                    CreatureData rowCreature = CreatureDataManager.GetData(element.creatureId);
                    return rowCreature != null && rowCreature.GetKind() == creature.GetKind();
                });
            }
        }

        return row != null ? row.GetCreatureIDAtIndex(index) : -1;
    }
}
