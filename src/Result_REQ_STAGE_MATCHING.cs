//==================================================================//
/// Result Packet :: REQ_STAGE_MATCHING
//==================================================================//

/// <summary>
/// The lord met at a dimension break stage with his team, and the combat power of that team.
/// </summary>
public class Result_REQ_STAGE_MATCHING : ResultPacket
{
    public MatchingLordInfo opp_lord_info;
    public int opp_combat_force;
}
