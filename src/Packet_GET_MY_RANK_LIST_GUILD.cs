/// <summary>
/// Adds no fields of its own; only sets CMD to GET_MY_RANK_LIST_GUILD.
/// </summary>
public class Packet_GET_MY_RANK_LIST_GUILD : PacketAuth
{
	public Packet_GET_MY_RANK_LIST_GUILD()
	{
		CMD = "GET_MY_RANK_LIST_GUILD";
	}
}
