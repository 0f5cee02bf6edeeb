//==================================================================//
/// Result Packet :: WORLDBOSS_REQUEST_RESCUE
/// 월드보스 :: 구조 요청
//==================================================================//

public class Result_WORLDBOSS_REQUEST_RESCUE : ResultPacket
{
    public WorldBossPacketStructure.BattleInfo battle_info;
}
