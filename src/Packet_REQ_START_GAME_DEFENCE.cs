/// <summary>
/// Reuses Packet_START_GAME's fields unchanged under command REQ_START_GAME_DEFENCE.
/// </summary>
public class Packet_REQ_START_GAME_DEFENCE : Packet_START_GAME
{
	public Packet_REQ_START_GAME_DEFENCE()
	{
		CMD = "REQ_START_GAME_DEFENCE";
	}
}
