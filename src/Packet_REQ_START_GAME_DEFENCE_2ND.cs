/// <summary>
/// Adds an int friend_force to Packet_START_GAME_2ND's fields under REQ_START_GAME_DEFENCE_2ND.
/// </summary>
public class Packet_REQ_START_GAME_DEFENCE_2ND : Packet_START_GAME_2ND
{
	public int friend_force;

	public Packet_REQ_START_GAME_DEFENCE_2ND()
	{
		CMD = "REQ_START_GAME_DEFENCE_2ND";
	}
}
