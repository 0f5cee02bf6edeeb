/// <summary>
/// Packet for CHECK_DUNGEON_KEY_DEFENCE carrying dg_code, dg_key and wave_count.
/// </summary>
public class Packet_CHECK_DUNGEON_KEY_DEFENCE : PacketAuth
{
	public string dg_code;

	public int dg_key;

	public int wave_count;

	public Packet_CHECK_DUNGEON_KEY_DEFENCE()
	{
		CMD = "CHECK_DUNGEON_KEY_DEFENCE";
	}
}
