/// <summary>
/// Adds no fields of its own; only sets CMD to GET_INVITED_LIST.
/// </summary>
public class Packet_GET_INVITED_LIST : PacketAuth
{
	public Packet_GET_INVITED_LIST()
	{
		CMD = "GET_INVITED_LIST";
	}
}
