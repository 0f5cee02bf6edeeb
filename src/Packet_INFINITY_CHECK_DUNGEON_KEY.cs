/// <summary>
/// Packet for INFINITY_CHECK_DUNGEON_KEY carrying a dg_code string and an int dg_key.
/// </summary>
public class Packet_INFINITY_CHECK_DUNGEON_KEY : PacketAuth
{
	public string dg_code;

	public int dg_key;

	public Packet_INFINITY_CHECK_DUNGEON_KEY()
	{
		CMD = "INFINITY_CHECK_DUNGEON_KEY";
	}
}
