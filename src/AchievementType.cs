/// <summary>
/// Achievement tabs in the order of the achievement window's tab pages (the page index is cast
/// to this type). A permanent tab's value is its acv_tap number and the first hex digit of its
/// achievement codes; normal is the acv_tap of the permanent list fetched at login.
/// </summary>
public enum AchievementType
{
    daily,
    Dungeon,
    Battle,
    Hero,
    Enchant,
    Misc,
    normal,
}
