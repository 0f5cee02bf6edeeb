/// <summary>
/// Packet for SOULGEAR_SET pairing a long sg_idx with a long crs_idx.
/// </summary>
public class Packet_SOULGEAR_SET : PacketAuth
{
	public long sg_idx;

	public long crs_idx;

	public Packet_SOULGEAR_SET()
	{
		CMD = "SOULGEAR_SET";
	}
}
