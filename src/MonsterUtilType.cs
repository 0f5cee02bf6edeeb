/// <summary>
/// What a monster is good for (the table's utilization); None is nothing special.
/// </summary>
public enum MonsterUtilType
{
    None,
    RebirthMaterial,
    TakeEXP,
    DevilSoul,
}
