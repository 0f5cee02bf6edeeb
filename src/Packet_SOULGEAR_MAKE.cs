/// <summary>
/// Packet for SOULGEAR_MAKE pairing a long item_idx with an sg_code string.
/// </summary>
public class Packet_SOULGEAR_MAKE : PacketAuth
{
	public long item_idx;

	public string sg_code;

	public Packet_SOULGEAR_MAKE()
	{
		CMD = "SOULGEAR_MAKE";
	}
}
