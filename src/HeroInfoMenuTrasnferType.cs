/// <summary>
/// Where the hero info menu returns to when it is closed.
/// </summary>
public enum HeroInfoMenuTrasnferType
{
    None,
    HeroInfoMenuToLobby,
    HeroInfoMenuToCretureInventory,
    HeroInfoMenuToAttackTeamInventory,
    HeroInfoMenuToArcadeAttackTeamInventory,
    HeroInfoMenuToWorldBossRaidTeamInventory,
    HeroInfoMenuToEquipmentMenu,
    HeroInfoMenuToRuneMenu,
    HeroInfoMenuToAttendanceMissionHeroSelect,
}
