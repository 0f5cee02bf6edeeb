/// <summary>
/// Stage matching fields minus is_mandatory, sent under command REQ_STAGE_REMATCHING.
/// </summary>
public class Packet_REQ_STAGE_REMATCHING : PacketAuth
{
	public int stage;

	public string dg_code;

	public int combat_force;

	public Packet_REQ_STAGE_REMATCHING()
	{
		CMD = "REQ_STAGE_REMATCHING";
	}
}
