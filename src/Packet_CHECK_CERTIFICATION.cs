/// <summary>
/// PacketCmd-based packet for CHECK_CERTIFICATION carrying platfom_type, cert_key, appid and
/// game_loginkey strings.
/// </summary>
public class Packet_CHECK_CERTIFICATION : PacketCmd
{
	public string platfom_type;

	public string cert_key;

	public string appid;

	public string game_loginkey;

	public Packet_CHECK_CERTIFICATION()
	{
		CMD = "CHECK_CERTIFICATION";
	}
}
