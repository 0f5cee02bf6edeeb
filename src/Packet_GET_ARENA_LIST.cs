/// <summary>
/// Packet for GET_ARENA_LIST carrying week_no and system_arena_update_idx as ints.
/// </summary>
public class Packet_GET_ARENA_LIST : PacketAuth
{
	public int week_no;

	public int system_arena_update_idx;

	public Packet_GET_ARENA_LIST()
	{
		CMD = "GET_ARENA_LIST";
	}
}
