/// <summary>
/// Menus that open only after a given dungeon is cleared; also string table keys of the locked notice.
/// </summary>
public enum MenuLockType
{
    AttackTeamSet,
    DailyDungeon,
    Defense,
    EquipSet,
    EXPCompose,
    Expedition,
    InfinityDungeon,
    LostIsland,
    NightmareDungeon,
    NotShopOpen,
    PotentailGradeUP,
    Rebirth,
    Shop,
    WorldBossDungeon,
}
