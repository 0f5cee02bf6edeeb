/// <summary>
/// How a creature fights (CreatureData.combatType); SpriteManager picks its icon by it.
/// </summary>
public enum CombatType
{
    None = 0,
    Melee,
    Ranged,
    Magic,
}
