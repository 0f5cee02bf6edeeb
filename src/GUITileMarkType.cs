/// <summary>
/// Lists the kinds of tile mark; Destination is its single value.
/// </summary>
public enum GUITileMarkType
{
    Destination,
}
