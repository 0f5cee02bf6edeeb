/// <summary>
/// Packet for ARENA_START_GAME holding both arena forces, dg_code, a long array of defence_teams
/// and a rematch flag.
/// </summary>
public class Packet_ARENA_START_GAME : PacketAuth
{
	public int att_arena_force;

	public string dg_code;

	public int def_arena_force;

	public long[] defence_teams;

	public bool isRematch;

	public Packet_ARENA_START_GAME()
	{
		CMD = "ARENA_START_GAME";
	}
}
