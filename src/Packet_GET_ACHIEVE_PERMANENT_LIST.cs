/// <summary>
/// Packet for GET_ACHIEVE_PERMANENT_LIST carrying one int acv_tap.
/// </summary>
public class Packet_GET_ACHIEVE_PERMANENT_LIST : PacketAuth
{
	public int acv_tap;

	public Packet_GET_ACHIEVE_PERMANENT_LIST()
	{
		CMD = "GET_ACHIEVE_PERMANENT_LIST";
	}
}
