//==================================================================//
/// Result Packet :: GET_ATTACK_TEAM_ARCADE
//==================================================================//

/// <summary>
/// The arena team's slots (creature indexes; pairs in slots 2n, 2n+1) and the arena standings of
/// this week and the last (null when not sent).
/// </summary>
public class Result_GET_ATTACK_TEAM_ARCADE : ResultPacket
{
    public long[] arcade_attack_teams;
    public ArenaInfo arena_info;
    public ArenaInfo last_arena_info;
}
