/// <summary>
/// Packet for REQ_LEVELUP_BONUS carrying one int lord_level.
/// </summary>
public class Packet_REQ_LEVELUP_BONUS : PacketAuth
{
	public int lord_level;

	public Packet_REQ_LEVELUP_BONUS()
	{
		CMD = "REQ_LEVELUP_BONUS";
	}
}
