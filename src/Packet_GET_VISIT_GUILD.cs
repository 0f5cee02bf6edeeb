/// <summary>
/// Packet for GET_VISIT_GUILD carrying one long guild_idx.
/// </summary>
public class Packet_GET_VISIT_GUILD : PacketAuth
{
	public long guild_idx;

	public Packet_GET_VISIT_GUILD()
	{
		CMD = "GET_VISIT_GUILD";
	}
}
