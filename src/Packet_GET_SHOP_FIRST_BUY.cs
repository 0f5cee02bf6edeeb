/// <summary>
/// Adds no fields of its own; only sets CMD to GET_SHOP_FIRST_BUY.
/// </summary>
public class Packet_GET_SHOP_FIRST_BUY : PacketAuth
{
	public Packet_GET_SHOP_FIRST_BUY()
	{
		CMD = "GET_SHOP_FIRST_BUY";
	}
}
