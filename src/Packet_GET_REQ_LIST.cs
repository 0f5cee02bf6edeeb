/// <summary>
/// Adds no fields of its own; only sets CMD to GET_REQ_LIST.
/// </summary>
public class Packet_GET_REQ_LIST : PacketAuth
{
	public Packet_GET_REQ_LIST()
	{
		CMD = "GET_REQ_LIST";
	}
}
