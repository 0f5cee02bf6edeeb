/// <summary>
/// Kinds of hero menu page, from stat details to runes, plus None.
/// </summary>
public enum HeroMenuType
{
    None,
    DetailStat,
    SkillInfo,
    Potential,
    LevelUP,
    Rebirth,
    Equipment,
    Costume,
    SoulGear,
    Rune,
}
