/// <summary>
/// Packet for REQ_SHOP_INIT carrying an int store_id plus platform_id, appid, shop_code and uid
/// strings.
/// </summary>
public class Packet_REQ_SHOP_INIT : PacketAuth
{
	public int store_id;

	public string platform_id;

	public string appid;

	public string shop_code;

	public string uid;

	public Packet_REQ_SHOP_INIT()
	{
		CMD = "REQ_SHOP_INIT";
	}
}
