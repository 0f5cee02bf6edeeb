//==================================================================//
/// Result Packet :: GET_DEFENSE_TEAM_PVP
/// PVP 방어팀
//==================================================================//
using System.Collections.Generic;

public class Result_GET_DEFENSE_TEAM_PVP : ResultPacket
{
    /// <summary>
    /// Creature indexes of the PVP defence team.
    /// </summary>
    public long[] pvp_defense_teams;
    /// <summary>
    /// Saved equipment of each defence member, in team order.
    /// </summary>
    public List<List<HiredSoldierEquip>> pvp_defense_team_decks;
}
