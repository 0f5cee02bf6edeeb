/// <summary>
/// A ticket given by a mail (READ_MAIL tickets); ticket_id is a hex table code.
/// </summary>
public class TicketInfo
{
    public string ticket_id;
}
