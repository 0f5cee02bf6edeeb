/// <summary>
/// Sent as SHOP_BUY_CASH_AND_CN like the Apple packet, with the same fields plus rolename,
/// rolelevel and uid.
/// </summary>
public class Packet_SHOP_BUY_CASH_GOOGLE : PacketAuth
{
	public int country;

	public string code;

	public string price;

	public string shop_code;

	public string sign_data;

	public string product_id;

	public string platform_id;

	public string appid;

	public string oid;

	public string rolename;

	public string rolelevel;

	public string uid;

	public Packet_SHOP_BUY_CASH_GOOGLE()
	{
		CMD = "SHOP_BUY_CASH_AND_CN";
	}
}
