/// <summary>
/// Packet for GET_ATTENDANCE_GUILD_LIST carrying one int attendance_guild_time_idx.
/// </summary>
public class Packet_GET_ATTENDANCE_GUILD_LIST : PacketAuth
{
	public int attendance_guild_time_idx;

	public Packet_GET_ATTENDANCE_GUILD_LIST()
	{
		CMD = "GET_ATTENDANCE_GUILD_LIST";
	}
}
