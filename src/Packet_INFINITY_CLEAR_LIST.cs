/// <summary>
/// Adds no fields of its own; only sets CMD to INFINITY_CLEAR_LIST.
/// </summary>
public class Packet_INFINITY_CLEAR_LIST : PacketAuth
{
	public Packet_INFINITY_CLEAR_LIST()
	{
		CMD = "INFINITY_CLEAR_LIST";
	}
}
