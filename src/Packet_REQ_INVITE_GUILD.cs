/// <summary>
/// Packet for REQ_INVITE_GUILD; invited_lord_idx defaults to -1 until set.
/// </summary>
public class Packet_REQ_INVITE_GUILD : PacketAuth
{
	public long invited_lord_idx = -1L;

	public Packet_REQ_INVITE_GUILD()
	{
		CMD = "REQ_INVITE_GUILD";
	}
}
