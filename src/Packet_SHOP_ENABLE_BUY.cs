/// <summary>
/// Packet for SHOP_ENABLE_BUY carrying one shop_code string.
/// </summary>
public class Packet_SHOP_ENABLE_BUY : PacketAuth
{
	public string shop_code;

	public Packet_SHOP_ENABLE_BUY()
	{
		CMD = "SHOP_ENABLE_BUY";
	}
}
