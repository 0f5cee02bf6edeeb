/// <summary>
/// Packet for GET_SHOP_LIST carrying one int shop_time_idx.
/// </summary>
public class Packet_GET_SHOP_LIST : PacketAuth
{
	public int shop_time_idx;

	public Packet_GET_SHOP_LIST()
	{
		CMD = "GET_SHOP_LIST";
	}
}
