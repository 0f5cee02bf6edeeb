/// <summary>
/// Packet for REQ_RESULT_PVP; it derives from PacketAuth directly, so it has no clear_stage.
/// </summary>
public class Packet_REQ_RESULT_PVP : PacketAuth
{
	public string dg_code;

	public int dungeon_key;

	public bool is_win;

	public int score_bonus;

	public string replay_data;

	public Packet_REQ_RESULT_PVP()
	{
		CMD = "REQ_RESULT_PVP";
	}
}
