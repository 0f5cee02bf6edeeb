/// <summary>
/// Two monster inventory events: CreatureLevelUP is 0, CreatureRebirth is 1.
/// </summary>
public enum MonsterInventoryEventType
{
    CreatureLevelUP,
    CreatureRebirth,
}
