/// <summary>
/// Adds no fields of its own; only sets CMD to GET_ACHIEVE_DAILY_LIST.
/// </summary>
public class Packet_GET_ACHIEVE_DAILY_LIST : PacketAuth
{
	public Packet_GET_ACHIEVE_DAILY_LIST()
	{
		CMD = "GET_ACHIEVE_DAILY_LIST";
	}
}
