/// <summary>
/// Packet for INFINITY_GET_MY_RANK carrying one short req_type.
/// </summary>
public class Packet_INFINITY_GET_MY_RANK : PacketAuth
{
	public short req_type;

	public Packet_INFINITY_GET_MY_RANK()
	{
		CMD = "INFINITY_GET_MY_RANK";
	}
}
