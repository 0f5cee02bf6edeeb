/// <summary>
/// Packet for SHOP_BUY_CONTENTS pairing a shop_code string with an int buy_count.
/// </summary>
public class Packet_SHOP_BUY_CONTENTS : PacketAuth
{
	public string shop_code;

	public int buy_count;

	public Packet_SHOP_BUY_CONTENTS()
	{
		CMD = "SHOP_BUY_CONTENTS";
	}
}
