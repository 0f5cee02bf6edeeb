//==================================================================//
/// Result Packet :: GET_ATTACK_TEAM_PVP
/// PVP 공격팀
//==================================================================//

public class Result_GET_ATTACK_TEAM_PVP : ResultPacket
{
    /// <summary>
    /// Creature indexes of the PVP attack team.
    /// </summary>
    public long[] pvp_attack_teams;
}
