/// <summary>
/// Adds no fields of its own; only sets CMD to UPDATE_ACHIEVE_DAILY_LIST.
/// </summary>
public class Packet_UPDATE_ACHIEVE_DAILY_LIST : PacketAuth
{
	public Packet_UPDATE_ACHIEVE_DAILY_LIST()
	{
		CMD = "UPDATE_ACHIEVE_DAILY_LIST";
	}
}
