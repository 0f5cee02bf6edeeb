/// <summary>
/// Packet for USE_ITEM_MILEAGE carrying one int reward_code.
/// </summary>
public class Packet_USE_ITEM_MILEAGE : PacketAuth
{
	public int reward_code;

	public Packet_USE_ITEM_MILEAGE()
	{
		CMD = "USE_ITEM_MILEAGE";
	}
}
