/// <summary>
/// PacketCmd-based packet with no fields of its own, tagged with command TEST.
/// </summary>
public class Packet_TEST : PacketCmd
{
	public Packet_TEST()
	{
		CMD = "TEST";
	}
}
