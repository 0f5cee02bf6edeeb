/// <summary>
/// Packet for GET_ATTENDANCE_SHORT_LIST carrying one int system_attendance_short_update_idx.
/// </summary>
public class Packet_GET_ATTENDANCE_SHORT_LIST : PacketAuth
{
	public int system_attendance_short_update_idx;

	public Packet_GET_ATTENDANCE_SHORT_LIST()
	{
		CMD = "GET_ATTENDANCE_SHORT_LIST";
	}
}
