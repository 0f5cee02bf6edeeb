using System;

/// <summary>
/// The ticket table (Tables/TicketDataManager.json): one ticket dungeon lobby per ticket, by
/// ticketId (the ticket's hex code as a number).
/// </summary>
public class TicketDataManager
{
    public static TicketDataManager instance = new TicketDataManager();

    public TicketData[] data;

    public TicketDataManager()
    {
        data = GameTable.Load<TicketData>("TicketDataManager");
    }

    /// <summary>
    /// The first row whose column at valueIndex (TicketData.GetValueAtIndex; 0: ticketId) holds
    /// value; null when none does.
    /// </summary>
    public static TicketData GetDataWithValue(int valueIndex, object value)
    {
        return Array.Find(instance.data, row => GameTable.IsSameValue(row.GetValueAtIndex(valueIndex), value));
    }
}
