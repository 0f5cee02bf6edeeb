/// <summary>
/// Packet for GET_VISIT_ATTACK_TEAM_PVP carrying one long req_lord_idx.
/// </summary>
public class Packet_GET_VISIT_ATTACK_TEAM_PVP : PacketAuth
{
	public long req_lord_idx;

	public Packet_GET_VISIT_ATTACK_TEAM_PVP()
	{
		CMD = "GET_VISIT_ATTACK_TEAM_PVP";
	}
}
