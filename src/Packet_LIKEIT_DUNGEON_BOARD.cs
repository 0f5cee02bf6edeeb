/// <summary>
/// Packet for LIKEIT_DUNGEON_BOARD naming a board entry by lang, dg_code and board_idx, with a
/// BoardLike value.
/// </summary>
public class Packet_LIKEIT_DUNGEON_BOARD : PacketAuth
{
	public int lang;

	public string dg_code;

	public long board_idx;

	public BoardLike like;

	public Packet_LIKEIT_DUNGEON_BOARD()
	{
		CMD = "LIKEIT_DUNGEON_BOARD";
	}
}
