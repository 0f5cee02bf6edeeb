/// <summary>
/// PacketAuth-based packet for UNREGISTER carrying one site_user_id string.
/// </summary>
public class Packet_UNREGISTER : PacketAuth
{
	public string site_user_id;

	public Packet_UNREGISTER()
	{
		CMD = "UNREGISTER";
	}
}
