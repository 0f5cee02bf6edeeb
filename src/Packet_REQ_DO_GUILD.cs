/// <summary>
/// Packet for REQ_DO_GUILD carrying short do_flag and sub_do_flag plus a long guild_idx.
/// </summary>
public class Packet_REQ_DO_GUILD : PacketAuth
{
	public short do_flag;

	public short sub_do_flag;

	public long guild_idx;

	public Packet_REQ_DO_GUILD()
	{
		CMD = "REQ_DO_GUILD";
	}
}
