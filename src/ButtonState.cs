/// <summary>
/// Look of a two-state button or check sprite; Disable is a button that cannot be pressed.
/// </summary>
public enum ButtonState
{
    None,
    On,
    Off,
    Disable,
}
