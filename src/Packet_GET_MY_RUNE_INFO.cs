/// <summary>
/// Adds no fields of its own; only sets CMD to GET_MY_RUNE_INFO.
/// </summary>
public class Packet_GET_MY_RUNE_INFO : PacketAuth
{
	public Packet_GET_MY_RUNE_INFO()
	{
		CMD = "GET_MY_RUNE_INFO";
	}
}
