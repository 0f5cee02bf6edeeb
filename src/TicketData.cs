/// <summary>
/// A row of the ticket table: one ticket dungeon lobby (the NPC shown and the background). Its
/// columns are read by index with GetValueAtIndex, in the order of the fields below: 0 is the
/// ticket id, 8 to 12 the NPC comment string ids (-1 when unused).
/// </summary>
public class TicketData
{
    public int ticketId;
    public int ticketName;
    public int ticketType;
    public int dgId;
    public string graphicPrefeb;
    public string background;
    public int npcName;
    public int npcTitle;
    public int npcComment01 = -1;
    public int npcComment02 = -1;
    public int npcComment03 = -1;
    public int npcComment04 = -1;
    public int npcComment05 = -1;

    /// <summary>
    /// The column value, boxed; null past the last column.
    /// </summary>
    public object GetValueAtIndex(int index)
    {
        switch (index)
        {
            case 0: return ticketId;
            case 1: return ticketName;
            case 2: return ticketType;
            case 3: return dgId;
            case 4: return graphicPrefeb;
            case 5: return background;
            case 6: return npcName;
            case 7: return npcTitle;
            case 8: return npcComment01;
            case 9: return npcComment02;
            case 10: return npcComment03;
            case 11: return npcComment04;
            case 12: return npcComment05;
            default: return null;
        }
    }
}
