/// <summary>
/// Guild start fields sent as REQ_PRACTICE_START_GUILD, replacing the base constructor's CMD.
/// </summary>
public class Packet_REQ_PRACTICE_START_GUILD : Packet_REQ_START_GAME_GUILD
{
	public Packet_REQ_PRACTICE_START_GUILD()
	{
		CMD = "REQ_PRACTICE_START_GUILD";
	}
}
