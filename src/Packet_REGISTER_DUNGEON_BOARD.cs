/// <summary>
/// Packet for REGISTER_DUNGEON_BOARD carrying lang, dg_code and a content string.
/// </summary>
public class Packet_REGISTER_DUNGEON_BOARD : PacketAuth
{
	public int lang;

	public string dg_code;

	public string content;

	public Packet_REGISTER_DUNGEON_BOARD()
	{
		CMD = "REGISTER_DUNGEON_BOARD";
	}
}
