using System.Collections.Generic;

/// <summary>
/// Result of a potential reroll, kept for the result screen and the later select or rollback
/// (ItemTransfromResultContainer). A single reroll has one after entry, a tenfold one ten;
/// afterCombatPower[i] is the hero's combat power with afterPotentials[i]. potentialMulitiID is the
/// server's id of a pending tenfold reroll, -1 for a single one.
/// </summary>
public class CreatureUpgradeResult
{
    public PotentialGrade resultType;
    public long potentialMulitiID = -1;

    public long baseCreatureInstanceId = -1;
    public PotentialData beforePotential;
    public int beforeCombatPower;

    public List<PotentialData> afterPotentials = new List<PotentialData>();
    public List<int> afterCombatPower = new List<int>();

    public void Clear()
    {
        resultType = default(PotentialGrade);
        potentialMulitiID = -1;
        baseCreatureInstanceId = -1;
        beforePotential = null;
        beforeCombatPower = 0;
        afterPotentials.Clear();
        afterCombatPower.Clear();
    }

    public void SetBeforeBaseCreature(InventoryCreatureData creature, PotentialData potential)
    {
        baseCreatureInstanceId = creature != null ? creature.instanceId : -1;
        beforePotential = potential;
    }

    /// <summary>
    /// Keeps a copy: the caller refills the same PotentialData for every candidate.
    /// </summary>
    public void SetAfterBaseCreature(PotentialData potential)
    {
        PotentialData copy = new PotentialData();
        copy.DeepCopy(potential);
        afterPotentials.Add(copy);
    }

    /// <summary>
    /// Index of the candidate with the highest combat power (the first of equal ones), -1 when
    /// there is none.
    /// </summary>
    public int GetHigherPowerIndex()
    {
        int index = -1;
        for (int i = 0; i < afterCombatPower.Count; i++)
        {
            if (index < 0 || afterCombatPower[i] > afterCombatPower[index])
                index = i;
        }
        return index;
    }
}
