/// <summary>
/// A row of the intimacy table (IntimacyDataManager): the partner heroes of a hero, one per
/// friendly slot (0 to 2); -1 where the slot has no partner. Creature ids as in the creature table.
/// </summary>
public class IntimacyData
{
    public int creatureId;
    public int intimacyCreature01 = -1;
    public int intimacyCreature02 = -1;
    public int intimacyCreature03 = -1;

    /// <summary>
    /// The partner of the friendly slot; -1 for a slot past the last or without partner.
    /// </summary>
    public int GetCreatureIDAtIndex(int index)
    {
        switch (index)
        {
            case 0: return intimacyCreature01;
            case 1: return intimacyCreature02;
            case 2: return intimacyCreature03;
            default: return -1;
        }
    }
}
