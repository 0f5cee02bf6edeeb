/// <summary>
/// Packet for SET_COSTUME pairing a long costume_idx with a long crs_idx.
/// </summary>
public class Packet_SET_COSTUME : PacketAuth
{
	public long costume_idx;

	public long crs_idx;

	public Packet_SET_COSTUME()
	{
		CMD = "SET_COSTUME";
	}
}
