/// <summary>
/// Result packet for INFINITY_RESULT_GAME; is_win is an int here, and yymm replaces week_no.
/// </summary>
public class Packet_INFINITY_RESULT_GAME : Packet_GAME_RESULT_BASE
{
	public int is_win;

	public int yymm;

	public string dg_code;

	public int score_bonus;

	public string replay_data;

	public Packet_INFINITY_RESULT_GAME()
	{
		CMD = "INFINITY_RESULT_GAME";
	}
}
