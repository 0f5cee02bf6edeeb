/// <summary>
/// Adds no fields of its own; only sets CMD to GET_REWARD_GUILD.
/// </summary>
public class Packet_GET_REWARD_GUILD : PacketAuth
{
	public Packet_GET_REWARD_GUILD()
	{
		CMD = "GET_REWARD_GUILD";
	}
}
