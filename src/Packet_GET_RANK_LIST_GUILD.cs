/// <summary>
/// Packet for GET_RANK_LIST_GUILD carrying rank_page and req_type as ints.
/// </summary>
public class Packet_GET_RANK_LIST_GUILD : PacketAuth
{
	public int rank_page;

	public int req_type;

	public Packet_GET_RANK_LIST_GUILD()
	{
		CMD = "GET_RANK_LIST_GUILD";
	}
}
