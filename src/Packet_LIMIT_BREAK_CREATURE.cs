/// <summary>
/// Packet for LIMIT_BREAK_CREATURE carrying one long crs_idx.
/// </summary>
public class Packet_LIMIT_BREAK_CREATURE : PacketAuth
{
	public long crs_idx;

	public Packet_LIMIT_BREAK_CREATURE()
	{
		CMD = "LIMIT_BREAK_CREATURE";
	}
}
