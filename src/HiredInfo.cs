/// <summary>
/// Mercenary a friend has lent (LordFriend.hired_soldier): the hero the lord lends.
/// </summary>
public class HiredInfo : CreatureInfo
{
}
