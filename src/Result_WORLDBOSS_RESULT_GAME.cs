//==================================================================//
/// Result Packet :: WORLDBOSS_RESULT_GAME
/// 월드보스 :: 전투 결과
//==================================================================//

/// <summary>
/// The rewards are applied as a dungeon result (ExceuteDungeonReward), so it carries the
/// Result_GAME_RESULT fields.
/// </summary>
public class Result_WORLDBOSS_RESULT_GAME : Result_GAME_RESULT
{
    public WorldBossPacketStructure.BattleInfo battle_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public WorldBossPacketStructure.BossInfo boss_info;
    public WorldBossPacketStructure.EventInfo[] event_info;
    public WorldBossPacketStructure.RankInfo my_rank_info;
    public int total_count;
    public int[] trophy_update_arr;
}
