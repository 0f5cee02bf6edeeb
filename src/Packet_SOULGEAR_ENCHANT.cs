/// <summary>
/// Packet for SOULGEAR_ENCHANT pairing a long sg_idx with a long item_idx.
/// </summary>
public class Packet_SOULGEAR_ENCHANT : PacketAuth
{
	public long sg_idx;

	public long item_idx;

	public Packet_SOULGEAR_ENCHANT()
	{
		CMD = "SOULGEAR_ENCHANT";
	}
}
