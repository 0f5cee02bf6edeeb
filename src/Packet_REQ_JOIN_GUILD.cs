/// <summary>
/// Packet for REQ_JOIN_GUILD carrying one long guild_idx.
/// </summary>
public class Packet_REQ_JOIN_GUILD : PacketAuth
{
	public long guild_idx;

	public Packet_REQ_JOIN_GUILD()
	{
		CMD = "REQ_JOIN_GUILD";
	}
}
