/// <summary>
/// Packet for USE_ITEM carrying one item_code string.
/// </summary>
public class Packet_USE_ITEM : PacketAuth
{
	public string item_code;

	public Packet_USE_ITEM()
	{
		CMD = "USE_ITEM";
	}
}
