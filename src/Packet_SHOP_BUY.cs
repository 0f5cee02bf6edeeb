/// <summary>
/// Packet for SHOP_BUY with shop, event and count fields; event_no defaults to -1 while event_id
/// defaults to 0.
/// </summary>
public class Packet_SHOP_BUY : PacketAuth
{
	public string shop_code;

	public int event_id;

	public int buy_count;

	public string region_code;

	public string dungeon_code;

	public string nick_name;

	public int event_no = -1;

	public Packet_SHOP_BUY()
	{
		CMD = "SHOP_BUY";
	}
}
