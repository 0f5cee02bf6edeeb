/// <summary>
/// The player's arena (arcade dungeon) team; one of the login's lobby requests.
/// </summary>
public class Packet_GET_ATTACK_TEAM_ARCADE : PacketAuth
{
	public Packet_GET_ATTACK_TEAM_ARCADE()
	{
		CMD = "GET_ATTACK_TEAM_ARCADE";
	}
}
