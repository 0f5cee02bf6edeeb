/// <summary>
/// Kind of a ticket dungeon (DungeonTicketManager.GetTicketType); the ticket lobby shows the
/// background and type mark of the same index. The uses name no kind.
/// </summary>
public enum TicketType
{
    None = 0,
}
