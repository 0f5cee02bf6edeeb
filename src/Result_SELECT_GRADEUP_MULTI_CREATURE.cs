//==================================================================//
/// Result Packet :: SELECT_GRADEUP_MULTI_CREATURE
/// 잠재력 10연 개조 선택
//==================================================================//

public class Result_SELECT_GRADEUP_MULTI_CREATURE : ResultPacket
{
    /// <summary>
    /// The chosen potential; an invalid idx when nothing was applied.
    /// </summary>
    public PotentialInfo potential_info;
}
