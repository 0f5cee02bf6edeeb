/// <summary>
/// Adds no fields of its own; only sets CMD to REQ_DESTROY_GUILD.
/// </summary>
public class Packet_REQ_DESTROY_GUILD : PacketAuth
{
	public Packet_REQ_DESTROY_GUILD()
	{
		CMD = "REQ_DESTROY_GUILD";
	}
}
