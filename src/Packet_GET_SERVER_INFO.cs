/// <summary>
/// PacketCmd-based packet for GET_SERVER_INFO carrying one server_info string.
/// </summary>
public class Packet_GET_SERVER_INFO : PacketCmd
{
	public string server_info;

	public Packet_GET_SERVER_INFO()
	{
		CMD = "GET_SERVER_INFO";
	}
}
