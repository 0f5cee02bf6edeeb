/// <summary>
/// Packet for LOG_SHOP_BIRTHDAY; birthday starts as an empty string, not null.
/// </summary>
public class Packet_LOG_SHOP_BIRTHDAY : PacketAuth
{
	public string birthday = string.Empty;

	public Packet_LOG_SHOP_BIRTHDAY()
	{
		CMD = "LOG_SHOP_BIRTHDAY";
	}
}
