/// <summary>
/// Packet for DUNGEON_RECOM_INFO carrying a single dg_code string.
/// </summary>
public class Packet_DUNGEON_RECOM_INFO : PacketAuth
{
	public string dg_code;

	public Packet_DUNGEON_RECOM_INFO()
	{
		CMD = "DUNGEON_RECOM_INFO";
	}
}
