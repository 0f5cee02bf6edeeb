/// <summary>
/// Result of a rebirth, kept for the result screen (ItemTransfromResultContainer): grade and
/// level before it (SetPostBaseCreature, read before the inventory is updated) and after it
/// (SetCurrentBaseCreature).
/// </summary>
public class CreatureRebirthResult
{
    public ResultType resultType;
    public int costGold;

    public long baseCreatureInstanceId = -1;
    public int pastGrade;
    public int pastLevel;
    public int currentGrade;
    public int currentLevel;

    public void SetPostBaseCreature(InventoryCreatureData creature)
    {
        if (creature == null)
            return;

        baseCreatureInstanceId = creature.instanceId;
        pastGrade = creature.grade;
        pastLevel = creature.level;
    }

    public void SetCurrentBaseCreature(InventoryCreatureData creature)
    {
        if (creature == null)
            return;

        baseCreatureInstanceId = creature.instanceId;
        currentGrade = creature.grade;
        currentLevel = creature.level;
    }
}
