/// <summary>
/// Adds no fields of its own; only sets CMD to GET_LOG_GUILD.
/// </summary>
public class Packet_GET_LOG_GUILD : PacketAuth
{
	public Packet_GET_LOG_GUILD()
	{
		CMD = "GET_LOG_GUILD";
	}
}
