/// <summary>
/// Adds no fields of its own; only sets CMD to GET_PROMOTION.
/// </summary>
public class Packet_GET_PROMOTION : PacketAuth
{
	public Packet_GET_PROMOTION()
	{
		CMD = "GET_PROMOTION";
	}
}
