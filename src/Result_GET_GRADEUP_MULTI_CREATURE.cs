//==================================================================//
/// Result Packet :: GET_GRADEUP_MULTI_CREATURE
/// 10연 개조 결과 복구
//==================================================================//

public class Result_GET_GRADEUP_MULTI_CREATURE : ResultPacket
{
    /// <summary>
    /// The pending ten-candidate reroll; null or is_update false when there is none.
    /// </summary>
    public PotentialMultiInfo potential_info;
}
