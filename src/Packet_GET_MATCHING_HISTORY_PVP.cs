/// <summary>
/// Adds no fields of its own; only sets CMD to GET_MATCHING_HISTORY_PVP.
/// </summary>
public class Packet_GET_MATCHING_HISTORY_PVP : PacketAuth
{
	public Packet_GET_MATCHING_HISTORY_PVP()
	{
		CMD = "GET_MATCHING_HISTORY_PVP";
	}
}
