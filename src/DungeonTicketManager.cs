using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Ticket dungeons: a ticket arrives as a mail, and the mail (ticketMailIdx) is what the start
/// request spends; a won run removes it. The ticket lobby lists the ticket dungeons.
/// </summary>
public class DungeonTicketManager
{
    public static DungeonTicketManager instance = new DungeonTicketManager();

    /// <summary>
    /// The mail of the ticket being played; -1 when none.
    /// </summary>
    public long ticketMailIdx = -1;

    /// <summary>
    /// The game reward of the last ticket dungeon result.
    /// </summary>
    public GameRewardInfo rewardData;

    private List<DungeonData> _ticketDungeonList;

    /// <summary>
    /// The dungeons of the ticket dungeon regions, by difficulty (miNo), then in the table's order;
    /// read from the dungeon table once.
    /// </summary>
    public List<DungeonData> ticketDungeonList
    {
        get
        {
            if (_ticketDungeonList == null)
            {
                List<DungeonData> dungeons = new List<DungeonData>();
                foreach (DungeonData dungeon in DungeonDataManager.instance.data)
                {
                    if (GameRule.instance.IsTicketDungeon(dungeon.regionId))
                        dungeons.Add(dungeon);
                }

                // OrderBy is stable: dungeons of one level keep the table's order.
                List<DungeonData> sorted = dungeons.OrderBy(dungeon => dungeon.miNo).ToList();
                _ticketDungeonList = sorted;
            }
            return _ticketDungeonList;
        }
    }

    /// <summary>
    /// The kind of ticket that opens a dungeon (the ticket table's ticketType); None for a dungeon
    /// no ticket opens.
    /// </summary>
    public TicketType GetTicketType(DungeonData dungeon)
    {
        if (dungeon == null)
            return TicketType.None;

        TicketData ticket = Array.Find(TicketDataManager.instance.data, row => row.dgId == dungeon.dgId);
        return ticket != null ? (TicketType)ticket.ticketType : TicketType.None;
    }

    /// <summary>
    /// The ticket was used up: its mail leaves the mail boxes held, and no ticket is being played.
    /// </summary>
    public void RemoveMail(long mailIdx)
    {
        if (Global.IsValidValue(mailIdx))
        {
            foreach (MailKind kind in Enum.GetValues(typeof(MailKind)))
            {
                MailBox mailBox = MailManager.instance.GetMailBox(kind);
                if (mailBox != null)
                    mailBox.RemoveMail(mailIdx);
            }
        }

        if (ticketMailIdx == mailIdx)
            ticketMailIdx = -1;
    }
}
