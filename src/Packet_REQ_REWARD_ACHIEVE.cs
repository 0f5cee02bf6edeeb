/// <summary>
/// Packet for REQ_REWARD_ACHIEVE carrying one acv_code string.
/// </summary>
public class Packet_REQ_REWARD_ACHIEVE : PacketAuth
{
	public string acv_code;

	public Packet_REQ_REWARD_ACHIEVE()
	{
		CMD = "REQ_REWARD_ACHIEVE";
	}
}
