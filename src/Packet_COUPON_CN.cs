/// <summary>
/// Packet sending command USE_COUPON_CN with a coupon_code and a remote_ip string.
/// </summary>
public class Packet_COUPON_CN : PacketAuth
{
	public string coupon_code;

	public string remote_ip;

	public Packet_COUPON_CN()
	{
		CMD = "USE_COUPON_CN";
	}
}
