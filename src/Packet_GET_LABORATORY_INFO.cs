/// <summary>
/// Adds no fields of its own; only sets CMD to GET_LABORATORY_INFO.
/// </summary>
public class Packet_GET_LABORATORY_INFO : PacketAuth
{
	public Packet_GET_LABORATORY_INFO()
	{
		CMD = "GET_LABORATORY_INFO";
	}
}
