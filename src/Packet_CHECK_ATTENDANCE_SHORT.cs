/// <summary>
/// Adds no fields of its own; only sets CMD to CHECK_ATTENDANCE_SHORT.
/// </summary>
public class Packet_CHECK_ATTENDANCE_SHORT : PacketAuth
{
	public Packet_CHECK_ATTENDANCE_SHORT()
	{
		CMD = "CHECK_ATTENDANCE_SHORT";
	}
}
