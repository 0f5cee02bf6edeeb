/// <summary>
/// Reaction sent for a dungeon or hero board post (Packet_LIKEIT_DUNGEON_BOARD.like).
/// </summary>
public enum BoardLike
{
    Like,
}
