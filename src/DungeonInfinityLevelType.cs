/// <summary>
/// Difficulty of the infinity dungeon, as the server numbers it (req_type).
/// </summary>
public enum DungeonInfinityLevelType
{
    Normal,
    Hard,
    Hell,
}
