/// <summary>
/// Adds no fields of its own; only sets CMD to GET_MY_HEROES.
/// </summary>
public class Packet_GET_MY_HEROES : PacketAuth
{
	public Packet_GET_MY_HEROES()
	{
		CMD = "GET_MY_HEROES";
	}
}
