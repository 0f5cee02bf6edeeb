/// <summary>
/// Hero list whose saved filter is meant.
/// </summary>
public enum InventoryFilterSaveType
{
    Hero,
    AttackTeam,
    WorldBossAttackTeam,
}
