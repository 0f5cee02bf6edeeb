/// <summary>
/// Result packet for REQ_RESULT_GAME_DEFENCE adding an int is_auto, score_bonus and replay_data.
/// </summary>
public class Packet_REQ_RESULT_GAME_DEFENCE : Packet_GAME_RESULT_BASE
{
	public int is_auto;

	public int score_bonus;

	public string replay_data;

	public Packet_REQ_RESULT_GAME_DEFENCE()
	{
		CMD = "REQ_RESULT_GAME_DEFENCE";
	}
}
