/// <summary>
/// A row of the ticket dungeon reward table: a ServerResourceType with its code (-1 when none),
/// count and level.
/// </summary>
public class TicketDungeonReward
{
    public int dgId;
    public int rewardType;
    public int rewardValue01;
    public int rewardValue02;
    public int rewardValue03;
}
