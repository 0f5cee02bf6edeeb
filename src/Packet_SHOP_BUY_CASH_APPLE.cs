/// <summary>
/// Purchase packet sent as SHOP_BUY_CASH_AND_CN, the command the Google packet also uses, with
/// code, price, sign_data and oid fields.
/// </summary>
public class Packet_SHOP_BUY_CASH_APPLE : PacketAuth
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

	public Packet_SHOP_BUY_CASH_APPLE()
	{
		CMD = "SHOP_BUY_CASH_AND_CN";
	}
}
