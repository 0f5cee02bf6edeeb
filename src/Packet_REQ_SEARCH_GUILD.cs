/// <summary>
/// Packet for REQ_SEARCH_GUILD carrying one look_for_guild string.
/// </summary>
public class Packet_REQ_SEARCH_GUILD : PacketAuth
{
	public string look_for_guild;

	public Packet_REQ_SEARCH_GUILD()
	{
		CMD = "REQ_SEARCH_GUILD";
	}
}
