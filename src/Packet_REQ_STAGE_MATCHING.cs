/// <summary>
/// Packet for REQ_STAGE_MATCHING with stage, dg_code, combat_force and an is_mandatory flag.
/// </summary>
public class Packet_REQ_STAGE_MATCHING : PacketAuth
{
	public int stage;

	public string dg_code;

	public int combat_force;

	public bool is_mandatory;

	public Packet_REQ_STAGE_MATCHING()
	{
		CMD = "REQ_STAGE_MATCHING";
	}
}
