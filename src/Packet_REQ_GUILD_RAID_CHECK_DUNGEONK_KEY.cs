/// <summary>
/// Packet whose command is CHECK_DUNGEON_KEY_GUILD, carrying dg_code, dg_key and week_count.
/// </summary>
public class Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY : PacketAuth
{
	public string dg_code;

	public int dg_key;

	public int week_count;

	public Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY()
	{
		CMD = "CHECK_DUNGEON_KEY_GUILD";
	}
}
