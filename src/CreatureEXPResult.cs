using System.Collections.Generic;

/// <summary>
/// Result of an experience fusion, kept for the result screen (ItemTransfromResultContainer).
/// The handler fills it in place: materials and the values before the fusion first
/// (SetPostBaseCreature), then the values after it (SetCurrentBaseCreature). The first call after
/// a finished result starts a new one, so materials of an earlier fusion are not kept.
/// </summary>
public class CreatureEXPResult
{
    public ResultType resultType;
    public int costGold;

    public long baseCreatureInstanceId = -1;
    public int pastLevel;
    public int pastGrade;
    public int currentLevel;
    public int currentGrade;

    /// <summary>
    /// Instance ids of the monsters used up, as the request listed them.
    /// </summary>
    public List<long> materialCreatures = new List<long>();

    private bool isFinished;

    public void AddMaterialCreature(long instanceId)
    {
        StartIfFinished();
        materialCreatures.Add(instanceId);
    }

    public void SetPostBaseCreature(InventoryCreatureData creature)
    {
        StartIfFinished();
        if (creature == null)
            return;

        baseCreatureInstanceId = creature.instanceId;
        pastLevel = creature.level;
        pastGrade = creature.grade;
    }

    public void SetCurrentBaseCreature(InventoryCreatureData creature)
    {
        isFinished = true;
        if (creature == null)
            return;

        baseCreatureInstanceId = creature.instanceId;
        currentLevel = creature.level;
        currentGrade = creature.grade;
    }

    private void StartIfFinished()
    {
        if (isFinished == false)
            return;

        isFinished = false;
        materialCreatures.Clear();
    }
}
