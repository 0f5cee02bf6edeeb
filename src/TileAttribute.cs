/// <summary>
/// Effect shown on a map tile; None clears it.
/// </summary>
public enum TileAttribute
{
    None,
    SelectedObject,
}
