/// <summary>
/// Arena result packet sent as ARENA_RESULT_GAME, adding win flag, week_no, bonus and replay to the
/// shared result fields.
/// </summary>
public class Packet_ARENA_RESULT_GAME : Packet_GAME_RESULT_BASE
{
	public bool is_win;

	public int week_no;

	public string dg_code;

	public int score_bonus;

	public string replay_data;

	public Packet_ARENA_RESULT_GAME()
	{
		CMD = "ARENA_RESULT_GAME";
	}
}
