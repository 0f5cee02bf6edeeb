/// <summary>
/// Reuses Packet_START_GAME_2ND's fields under GET_MAIN_RAID_GUILD, assigned after the base
/// constructor runs.
/// </summary>
public class Packet_GET_MAIN_RAID_GUILD : Packet_START_GAME_2ND
{
	public Packet_GET_MAIN_RAID_GUILD()
	{
		CMD = "GET_MAIN_RAID_GUILD";
	}
}
