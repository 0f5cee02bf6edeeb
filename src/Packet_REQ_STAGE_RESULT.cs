/*
 * Stage result packet for REQ_STAGE_RESULT; deriving from PacketAuth directly, it declares its own
 * dungeon_key, now_lord_gauge and is_win, plus a my_heroes list.
 */
using System.Collections.Generic;

public class Packet_REQ_STAGE_RESULT : PacketAuth
{
	public string dg_code;

	public int dungeon_key;

	public int now_lord_gauge;

	public bool is_win;

	public int stage;

	public int opp_combat_force;

	public List<HeroesInfo> my_heroes;

	public int score_bonus;

	public string replay_data;

	public Packet_REQ_STAGE_RESULT()
	{
		CMD = "REQ_STAGE_RESULT";
	}
}
