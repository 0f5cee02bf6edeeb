//==================================================================//
/// Result Packet :: WORLDBOSS_RESULT_REPAIR
/// 월드보스 :: 수리 결과
//==================================================================//

public class Result_WORLDBOSS_RESULT_REPAIR : ResultPacket
{
    /// <summary>
    /// Battle and ship state after the repair; unlike the immediate repair, no lord values or
    /// events come back.
    /// </summary>
    public WorldBossPacketStructure.BattleInfo battle_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public int[] trophy_update_arr;
}
