/// <summary>
/// Packet for RUNE_LOCK pairing one long rune_idx with an is_lock flag.
/// </summary>
public class Packet_RUNE_LOCK : PacketAuth
{
	public long rune_idx;

	public bool is_lock;

	public Packet_RUNE_LOCK()
	{
		CMD = "RUNE_LOCK";
	}
}
