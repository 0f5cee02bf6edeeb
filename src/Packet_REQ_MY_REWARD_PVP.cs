/// <summary>
/// Adds no fields of its own; only sets CMD to REQ_MY_REWARD_PVP.
/// </summary>
public class Packet_REQ_MY_REWARD_PVP : PacketAuth
{
	public Packet_REQ_MY_REWARD_PVP()
	{
		CMD = "REQ_MY_REWARD_PVP";
	}
}
