//==================================================================//
/// Result Packet :: WORLDBOSS_CHECK_DUNGEON_KEY
/// 월드보스 :: 던전 키 확인
//==================================================================//

public class Result_WORLDBOSS_CHECK_DUNGEON_KEY : ResultPacket
{
}
