/// <summary>
/// Packet for EQUIPMENT_LOCK pairing one long equip_idx with an is_lock flag.
/// </summary>
public class Packet_EQUIPMENT_LOCK : PacketAuth
{
	public long equip_idx;

	public bool is_lock;

	public Packet_EQUIPMENT_LOCK()
	{
		CMD = "EQUIPMENT_LOCK";
	}
}
