/// <summary>
/// A row of the soul gear table: the hero the gear belongs to and its kind. parts is the
/// SoulGearParts slot it takes (1 to 3); choiceType 6 has no frame model.
/// </summary>
public class SoulGearTable
{
    public int soulGearId;
    public int creatureId;
    public int choiceType;
    public int parts;
}
