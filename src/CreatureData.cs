/// <summary>
/// A row of the creature table (CreatureDataManager): heroes, the lord and monsters.
/// creatureType is the job (JobType), combatType a CombatType, utilization a monster's use
/// (MonsterUtilType); creatureIcon is the name the illustration sprites are made from. Heroes that
/// are grades of one hero share a kind.
/// </summary>
public class CreatureData
{
    public int creatureId;
    public int kind;
    public string name;
    public string title;
    public string description;
    public string creatureIcon;
    public int creatureType;
    public int combatType;
    public int utilization;

    public int GetKind()
    {
        return kind;
    }
}
