/// <summary>
/// Packet for GET_FRIEND_GUILD_INFO; selected_lord_idx defaults to -1 until set.
/// </summary>
public class Packet_GET_FRIEND_GUILD_INFO : PacketAuth
{
	public long selected_lord_idx = -1L;

	public Packet_GET_FRIEND_GUILD_INFO()
	{
		CMD = "GET_FRIEND_GUILD_INFO";
	}
}
