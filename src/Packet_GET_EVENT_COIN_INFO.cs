/// <summary>
/// Adds no fields of its own; only sets CMD to GET_EVENT_COIN_INFO.
/// </summary>
public class Packet_GET_EVENT_COIN_INFO : PacketAuth
{
	public Packet_GET_EVENT_COIN_INFO()
	{
		CMD = "GET_EVENT_COIN_INFO";
	}
}
