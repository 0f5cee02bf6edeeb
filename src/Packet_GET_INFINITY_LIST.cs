/// <summary>
/// Packet for GET_INFINITY_LIST carrying yymm and system_infinity_update_idx as ints.
/// </summary>
public class Packet_GET_INFINITY_LIST : PacketAuth
{
	public int yymm;

	public int system_infinity_update_idx;

	public Packet_GET_INFINITY_LIST()
	{
		CMD = "GET_INFINITY_LIST";
	}
}
