//==================================================================//
/// Result Packet :: SET_ATTACK_TEAM_NAME
/// 공격팀 이름 변경
//==================================================================//

public class Result_SET_ATTACK_TEAM_NAME : ResultPacket
{
}
