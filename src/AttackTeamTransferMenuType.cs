/// <summary>
/// Where the attack team window was opened from, so its back button returns there.
/// </summary>
public enum AttackTeamTransferMenuType
{
    None,
    AttackTeamToLobby,
    AttackTeamToDungeonDetail,
    AttackTeamToHeroInventory,
    HeroMenuToAttackTeam,
    HeroMenuToArcadeAttackTeam,
    HeroMenuToWorldbossAttackTeamMenu,
    ShopToAttackTeam,
}
