/// <summary>
/// Side the in-dungeon UI is laid out for (GameConfig.optionDungeonUI); Right mirrors the UI root.
/// </summary>
public enum DungeonUIMode
{
    Left,
    Right,
}
