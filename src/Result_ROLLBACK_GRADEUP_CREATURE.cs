//==================================================================//
/// Result Packet :: ROLLBACK_GRADEUP_CREATURE
/// 잠재력 개조 되돌리기
//==================================================================//

public class Result_ROLLBACK_GRADEUP_CREATURE : ResultPacket
{
    public PotentialInfo potential;
}
