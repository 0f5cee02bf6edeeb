/// <summary>
/// Packet for GET_ATTENDANCE_LIST carrying one int attendance_time_idx.
/// </summary>
public class Packet_GET_ATTENDANCE_LIST : PacketAuth
{
	public int attendance_time_idx;

	public Packet_GET_ATTENDANCE_LIST()
	{
		CMD = "GET_ATTENDANCE_LIST";
	}
}
