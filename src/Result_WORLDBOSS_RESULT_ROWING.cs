//==================================================================//
/// Result Packet :: WORLDBOSS_RESULT_ROWING
/// 월드보스 :: 항해 결과
//==================================================================//

public class Result_WORLDBOSS_RESULT_ROWING : ResultPacket
{
    /// <summary>
    /// Only the battle state comes back after rowing; no ship, boss or lord values are sent.
    /// </summary>
    public WorldBossPacketStructure.BattleInfo battle_info;
    public int[] trophy_update_arr;
}
