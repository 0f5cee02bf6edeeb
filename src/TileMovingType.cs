/// <summary>
/// Whether characters can pass a map tile. The game snapshot keeps it as a number
/// (MovingTypeChangedTileSnapInfo.ChangedMovingType).
/// </summary>
public enum TileMovingType
{
    Movable,
    Blocked,
}
