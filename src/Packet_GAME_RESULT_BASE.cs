/// <summary>
/// Base for result packets; it sets no CMD itself, and clear_stage starts non-null.
/// </summary>
public class Packet_GAME_RESULT_BASE : PacketAuth
{
	public int kill_count;

	public int dungeon_key;

	public int now_lord_gauge;

	public ClearStageInfo clear_stage = new ClearStageInfo();
}
