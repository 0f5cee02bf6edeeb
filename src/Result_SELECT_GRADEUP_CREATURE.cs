//==================================================================//
/// Result Packet :: SELECT_GRADEUP_CREATURE
/// 잠재력 개조 선택
//==================================================================//

public class Result_SELECT_GRADEUP_CREATURE : ResultPacket
{
    public PotentialInfo potential_info;
}
