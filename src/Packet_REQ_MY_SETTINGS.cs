/// <summary>
/// Packet for REQ_MY_SETTINGS carrying an is_set flag and a data_info string.
/// </summary>
public class Packet_REQ_MY_SETTINGS : PacketAuth
{
	public bool is_set;

	public string data_info;

	public Packet_REQ_MY_SETTINGS()
	{
		CMD = "REQ_MY_SETTINGS";
	}
}
