//==================================================================//
/// Result Packet :: WORLDBOSS_GET_MY_INFO
/// 월드보스 :: 내 정보
//==================================================================//

/// <summary>
/// The rest is read as a whole by WorldBossRaidManager.SetWorldBossInfo.
/// </summary>
public class Result_WORLDBOSS_GET_MY_INFO : ResultPacket
{
    public int[] trophy_update_arr;
    public WorldBossPacketStructure.CycleInfo cycle_info;
    public WorldBossPacketStructure.BattleInfo battle_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public WorldBossPacketStructure.BossInfo boss_info;
    public WorldBossPacketStructure.EventInfo[] event_info;
    public WorldBossPacketStructure.RankInfo my_rank_info;
    public int total_count;
}
