/// <summary>
/// Packet for REQ_ESTABLISH_GUILD carrying guild_name and short emblem panel and logo values.
/// </summary>
public class Packet_REQ_ESTABLISH_GUILD : PacketAuth
{
	public string guild_name;

	public short guild_emblem_panel;

	public short guild_emblem_logo;

	public Packet_REQ_ESTABLISH_GUILD()
	{
		CMD = "REQ_ESTABLISH_GUILD";
	}
}
