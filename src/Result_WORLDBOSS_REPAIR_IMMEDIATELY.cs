//==================================================================//
/// Result Packet :: WORLDBOSS_REPAIR_IMMEDIATELY
/// 월드보스 :: 즉시 수리
//==================================================================//

public class Result_WORLDBOSS_REPAIR_IMMEDIATELY : ResultPacket
{
    /// <summary>
    /// Lord values after the immediate repair; unlike Result_WORLDBOSS_RESULT_REPAIR, this reply
    /// also carries them and the raid's event list.
    /// </summary>
    public LordInfo lord_info;
    public WorldBossPacketStructure.BattleInfo battle_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public WorldBossPacketStructure.EventInfo[] event_info;
    public int[] trophy_update_arr;
}
