//==================================================================//
/// Result Packet :: WORLDBOSS_ACT_RESCUE
/// 월드보스 ::  토벌(전투)요청
//==================================================================//
public class Result_WORLDBOSS_ACT_RESCUE : ResultPacket
{
	/// 유저의 토벌 상태 정보 
	public WorldBossPacketStructure.BattleInfo	battle_info;
	/// 유저의 랭킹 정보 
	public WorldBossPacketStructure.RankInfo	my_rank_info;
	/// <summary>
	/// Total count sent alongside my_rank_info, as in the rank result.
	/// </summary>
	public int					total_count;
	/// 보상 아이템 ID 
	public int							reward_id;
	/// 받을 보상 리스트을 꺼낼 위치 
	public int							reward_pos;
	/// 받을 보상 리스트을 꺼낼 갯수 
	public int							reward_count;
	/// 처치한 보스 레벨별 토벌 횟수
	public int[] trophy_update_arr;
}
