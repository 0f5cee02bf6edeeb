/// <summary>
/// Packet for USE_LABORATORY pairing a byte tool_type with a use_cash flag.
/// </summary>
public class Packet_USE_LABORATORY : PacketAuth
{
	public byte tool_type;

	public bool use_cash;

	public Packet_USE_LABORATORY()
	{
		CMD = "USE_LABORATORY";
	}
}
