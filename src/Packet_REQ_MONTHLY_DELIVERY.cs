/// <summary>
/// Adds no fields of its own; only sets CMD to REQ_MONTHLY_DELIVERY.
/// </summary>
public class Packet_REQ_MONTHLY_DELIVERY : PacketAuth
{
	public Packet_REQ_MONTHLY_DELIVERY()
	{
		CMD = "REQ_MONTHLY_DELIVERY";
	}
}
