/// <summary>
/// Packet for GUILD_MARK carrying short panel and logo; guild_idx defaults to -1.
/// </summary>
public class Packet_GUILD_MARK : PacketAuth
{
	public short panel;

	public short logo;

	public long guild_idx = -1L;

	public Packet_GUILD_MARK()
	{
		CMD = "GUILD_MARK";
	}
}
