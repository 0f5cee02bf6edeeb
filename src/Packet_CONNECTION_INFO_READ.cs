/// <summary>
/// PacketCmd-based packet for CONNECTION_INFO_READ carrying only a uuid string.
/// </summary>
public class Packet_CONNECTION_INFO_READ : PacketCmd
{
	public string uuid;

	public Packet_CONNECTION_INFO_READ()
	{
		CMD = "CONNECTION_INFO_READ";
	}
}
