/// <summary>
/// Packet for GET_ACHIEVENT_SCHEDULE, carrying one int achieve_time_idx.
/// </summary>
public class Packet_GET_ACHIEVENT_SCHEDULE : PacketAuth
{
	public int achieve_time_idx;

	public Packet_GET_ACHIEVENT_SCHEDULE()
	{
		CMD = "GET_ACHIEVENT_SCHEDULE";
	}
}
