/// <summary>
/// Guild result fields sent as REQ_PRACTICE_RESULT_GUILD, replacing the base constructor's CMD.
/// </summary>
public class Packet_REQ_PRACTICE_RESULT_GUILD : Packet_REQ_RESULT_GAME_GUILD
{
	public Packet_REQ_PRACTICE_RESULT_GUILD()
	{
		CMD = "REQ_PRACTICE_RESULT_GUILD";
	}
}
