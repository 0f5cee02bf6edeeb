/// <summary>
/// Adds an int yymm to Packet_START_GAME_2ND's fields under INFINITY_START_GAME_2ND.
/// </summary>
public class Packet_INFINITY_START_GAME_2ND : Packet_START_GAME_2ND
{
	public int yymm;

	public Packet_INFINITY_START_GAME_2ND()
	{
		CMD = "INFINITY_START_GAME_2ND";
	}
}
