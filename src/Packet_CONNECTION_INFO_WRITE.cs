/// <summary>
/// PacketCmd-based packet for CONNECTION_INFO_WRITE carrying uuid plus short last_zone and
/// auth_type.
/// </summary>
public class Packet_CONNECTION_INFO_WRITE : PacketCmd
{
	public string uuid;

	public short last_zone;

	public short auth_type;

	public Packet_CONNECTION_INFO_WRITE()
	{
		CMD = "CONNECTION_INFO_WRITE";
	}
}
