/// <summary>
/// Adds no fields; its command is GET_COUPON_OPEN_INFO, without the REQ_ prefix.
/// </summary>
public class Packet_REQ_GET_COUPON_OPEN_INFO : PacketAuth
{
	public Packet_REQ_GET_COUPON_OPEN_INFO()
	{
		CMD = "GET_COUPON_OPEN_INFO";
	}
}
