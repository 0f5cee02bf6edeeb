/// <summary>
/// Adds no fields of its own; only sets CMD to REQ_RESET_PENETRATION.
/// </summary>
public class Packet_REQ_RESET_PENETRATION : PacketAuth
{
	public Packet_REQ_RESET_PENETRATION()
	{
		CMD = "REQ_RESET_PENETRATION";
	}
}
