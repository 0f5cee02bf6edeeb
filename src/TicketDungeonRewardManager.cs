using System;
using System.Collections.Generic;

/// <summary>
/// The ticket dungeon reward table (Tables/TicketDungeonRewardManager.json): the rewards of each
/// ticket dungeon, in table order.
/// </summary>
public class TicketDungeonRewardManager
{
    public static TicketDungeonRewardManager instance = new TicketDungeonRewardManager();

    public TicketDungeonReward[] data;

    public TicketDungeonRewardManager()
    {
        data = GameTable.Load<TicketDungeonReward>("TicketDungeonRewardManager");
    }

    /// <summary>
    /// The rewards of a dungeon as a new list, empty for a dungeon without any.
    /// </summary>
    public static List<TicketDungeonReward> GetRewardList(int dgId)
    {
        return new List<TicketDungeonReward>(Array.FindAll(instance.data, row => row.dgId == dgId));
    }
}
