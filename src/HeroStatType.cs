/// <summary>
/// Kinds of hero statistic; combat power is the only one listed.
/// </summary>
public enum HeroStatType
{
    CombatPower,
}
