/// <summary>
/// Adds res_type and friend_crs_idx to Packet_START_GAME_2ND's fields under REQ_START_GAME_GUILD.
/// </summary>
public class Packet_REQ_START_GAME_GUILD : Packet_START_GAME_2ND
{
	public int res_type;

	public long friend_crs_idx;

	public Packet_REQ_START_GAME_GUILD()
	{
		CMD = "REQ_START_GAME_GUILD";
	}
}
