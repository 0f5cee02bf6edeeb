/// <summary>
/// What an inventory window lists or which team it edits.
/// </summary>
public enum InventoryKind
{
    Player,
    Equipment,
    Rune,
    AttackTeam,
    PVPTeam,
    PVPDefenseTeam,
    Dimension,
    ArcadeAttackTeam,
    WorldBossTeam,
}
