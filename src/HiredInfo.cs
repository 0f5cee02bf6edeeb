/// <summary>
/// Mercenary a friend has lent (LordFriend.hired_soldier).
/// </summary>
public class HiredInfo
{
}
