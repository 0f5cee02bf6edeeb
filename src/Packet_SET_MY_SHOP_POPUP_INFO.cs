/// <summary>
/// Packet for SET_MY_SHOP_POPUP_INFO pairing an int popup_code with an expired flag.
/// </summary>
public class Packet_SET_MY_SHOP_POPUP_INFO : PacketAuth
{
	public int popup_code;

	public bool expired;

	public Packet_SET_MY_SHOP_POPUP_INFO()
	{
		CMD = "SET_MY_SHOP_POPUP_INFO";
	}
}
