//==================================================================//
/// Result Packet :: WORLDBOSS_START_REPAIR
/// 월드보스 :: 시간 수리 시작
//==================================================================//

public class Result_WORLDBOSS_START_REPAIR : ResultPacket
{
    public WorldBossPacketStructure.ShipInfo ship_info;
    public int[] trophy_update_arr;
}
