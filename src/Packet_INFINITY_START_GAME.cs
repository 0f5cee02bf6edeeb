/// <summary>
/// Reuses Packet_START_GAME's fields unchanged under command INFINITY_START_GAME.
/// </summary>
public class Packet_INFINITY_START_GAME : Packet_START_GAME
{
	public Packet_INFINITY_START_GAME()
	{
		CMD = "INFINITY_START_GAME";
	}
}
