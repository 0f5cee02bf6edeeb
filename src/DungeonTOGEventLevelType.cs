/// <summary>
/// Difficulty of the Tower of God event dungeon list; Max is one past the last level.
/// </summary>
public enum DungeonTOGEventLevelType
{
    Normal,
    Hard,
    Max,
}
