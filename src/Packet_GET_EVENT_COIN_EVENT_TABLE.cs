/// <summary>
/// Packet for GET_EVENT_COIN_EVENT_TABLE carrying one int event_coin_time_idx.
/// </summary>
public class Packet_GET_EVENT_COIN_EVENT_TABLE : PacketAuth
{
	public int event_coin_time_idx;

	public Packet_GET_EVENT_COIN_EVENT_TABLE()
	{
		CMD = "GET_EVENT_COIN_EVENT_TABLE";
	}
}
