//==================================================================//
/// Result Packet :: INFINITY_CHECK_DUNGEON_KEY
/// 지하감옥 던전 키 확인
//==================================================================//

public class Result_INFINITY_CHECK_DUNGEON_KEY : ResultPacket
{
}
