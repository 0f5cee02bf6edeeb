/// <summary>
/// Adds no fields of its own; only sets CMD to UPDATE_RESET_COUNT.
/// </summary>
public class Packet_UPDATE_RESET_COUNT : PacketAuth
{
	public Packet_UPDATE_RESET_COUNT()
	{
		CMD = "UPDATE_RESET_COUNT";
	}
}
