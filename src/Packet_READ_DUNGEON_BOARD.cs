/// <summary>
/// Packet for READ_DUNGEON_BOARD naming a board entry by lang, dg_code and board_idx.
/// </summary>
public class Packet_READ_DUNGEON_BOARD : PacketAuth
{
	public int lang;

	public string dg_code;

	public long board_idx;

	public Packet_READ_DUNGEON_BOARD()
	{
		CMD = "READ_DUNGEON_BOARD";
	}
}
