/// <summary>
/// Packet for RUNE_ENCHANT carrying one long base_idx.
/// </summary>
public class Packet_RUNE_ENCHANT : PacketAuth
{
	public long base_idx;

	public Packet_RUNE_ENCHANT()
	{
		CMD = "RUNE_ENCHANT";
	}
}
