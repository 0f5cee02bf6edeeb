/// <summary>
/// Way a spawned object faces on its tile; passed boxed as an int in the deferred spawn parameters.
/// </summary>
public enum DirectionType
{
    Left = 0,
    Right,
    Up,
    Down,
}
