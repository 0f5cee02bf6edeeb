/// <summary>
/// Coupon packet whose command string is USE_COUPON, not the class name.
/// </summary>
public class Packet_COUPON : PacketAuth
{
	public int coupon_type;

	public string coupon_code;

	public Packet_COUPON()
	{
		CMD = "USE_COUPON";
	}
}
