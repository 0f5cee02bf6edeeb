/// <summary>
/// Result packet for REQ_RESULT_GAME_GUILD adding score_bonus and replay_data to the shared fields.
/// </summary>
public class Packet_REQ_RESULT_GAME_GUILD : Packet_GAME_RESULT_BASE
{
	public int score_bonus;

	public string replay_data;

	public Packet_REQ_RESULT_GAME_GUILD()
	{
		CMD = "REQ_RESULT_GAME_GUILD";
	}
}
