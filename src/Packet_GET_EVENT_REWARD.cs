/// <summary>
/// Adds no fields of its own; only sets CMD to GET_EVENT_REWARD.
/// </summary>
public class Packet_GET_EVENT_REWARD : PacketAuth
{
	public Packet_GET_EVENT_REWARD()
	{
		CMD = "GET_EVENT_REWARD";
	}
}
