/// <summary>
/// Outcome of an infinity dungeon run as the server takes it (is_win).
/// </summary>
public enum InfinityDungeonEnter
{
    Lose,
    Win,
}
