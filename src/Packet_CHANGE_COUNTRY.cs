/// <summary>
/// Packet for CHANGE_COUNTRY; country, language and zone_offset start at -1, not 0, until set.
/// </summary>
public class Packet_CHANGE_COUNTRY : PacketAuth
{
	public int country = -1;

	public int language = -1;

	public int zone_offset = -1;

	public Packet_CHANGE_COUNTRY()
	{
		CMD = "CHANGE_COUNTRY";
	}
}
