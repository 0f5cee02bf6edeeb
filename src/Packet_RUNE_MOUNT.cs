/// <summary>
/// Packet for RUNE_MOUNT pairing a long rune_idx with a long crs_idx.
/// </summary>
public class Packet_RUNE_MOUNT : PacketAuth
{
	public long rune_idx;

	public long crs_idx;

	public Packet_RUNE_MOUNT()
	{
		CMD = "RUNE_MOUNT";
	}
}
