/// <summary>
/// Adds no fields of its own; only sets CMD to LIVE.
/// </summary>
public class Packet_LIVE : PacketAuth
{
	public Packet_LIVE()
	{
		CMD = "LIVE";
	}
}
