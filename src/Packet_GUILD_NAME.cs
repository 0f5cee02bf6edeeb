/// <summary>
/// Packet for GUILD_NAME carrying guild_name; guild_idx defaults to -1 until set.
/// </summary>
public class Packet_GUILD_NAME : PacketAuth
{
	public string guild_name;

	public long guild_idx = -1L;

	public Packet_GUILD_NAME()
	{
		CMD = "GUILD_NAME";
	}
}
