/*
 * Packet for REQ_STAGE_START with opp_lord_idx, stage, dg_code and an attack_team List<long>.
 */
using System.Collections.Generic;

public class Packet_REQ_STAGE_START : PacketAuth
{
	public long opp_lord_idx;

	public int stage;

	public string dg_code;

	public List<long> attack_team;

	public Packet_REQ_STAGE_START()
	{
		CMD = "REQ_STAGE_START";
	}
}
