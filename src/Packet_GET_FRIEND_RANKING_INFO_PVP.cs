/// <summary>
/// Adds no fields of its own; only sets CMD to GET_FRIEND_RANKING_INFO_PVP.
/// </summary>
public class Packet_GET_FRIEND_RANKING_INFO_PVP : PacketAuth
{
	public Packet_GET_FRIEND_RANKING_INFO_PVP()
	{
		CMD = "GET_FRIEND_RANKING_INFO_PVP";
	}
}
