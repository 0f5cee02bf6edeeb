/// <summary>
/// Packet for GET_MY_GUILD_INFO carrying one is_check flag, false by default.
/// </summary>
public class Packet_GET_MY_GUILD_INFO : PacketAuth
{
	public bool is_check;

	public Packet_GET_MY_GUILD_INFO()
	{
		CMD = "GET_MY_GUILD_INFO";
	}
}
