/// <summary>
/// Packet for REQ_MANAGE_GUILD; selected_lord_idx defaults to -1 and guild_message to empty.
/// </summary>
public class Packet_REQ_MANAGE_GUILD : PacketAuth
{
	public int manage_idx;

	public long selected_lord_idx = -1L;

	public string guild_message = string.Empty;

	public Packet_REQ_MANAGE_GUILD()
	{
		CMD = "REQ_MANAGE_GUILD";
	}
}
