/// <summary>
/// One row of a hero list that shows every hero kind: creatureData is the kind, invenCreatureData
/// the player's hero of that kind, or null when the player does not have one.
/// </summary>
public class InventoryCreatureShowData
{
    public CreatureData creatureData;
    public InventoryCreatureData invenCreatureData;

    public InventoryCreatureShowData(CreatureData creatureData, InventoryCreatureData invenCreatureData)
    {
        this.creatureData = creatureData;
        this.invenCreatureData = invenCreatureData;
    }

    public bool isInvenData()
    {
        return invenCreatureData != null;
    }

    /// <summary>
    /// True when creatureId is this row's hero kind, at any grade.
    /// </summary>
    public bool isSameCreature(int creatureId)
    {
        return creatureData != null && GameRule.IsSameCreature(creatureData.creatureId, creatureId);
    }
}
