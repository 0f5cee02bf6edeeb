//==================================================================//
/// Result Packet :: WORLDBOSS_RESULT_CONTRIBUTION
/// 월드보스 :: 공헌 활동 결과
//==================================================================//

public class Result_WORLDBOSS_RESULT_CONTRIBUTION : ResultPacket
{
    public WorldBossPacketStructure.BattleInfo battle_info;
    /// 보상 아이템 ID
    public int reward_id;
    /// 받을 보상 리스트을 꺼낼 위치
    public int reward_pos;
    /// 받을 보상 리스트을 꺼낼 갯수
    public int reward_count;
    public int[] trophy_update_arr;
}
