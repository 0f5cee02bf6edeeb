//==================================================================//
/// Result Packet :: WORLDBOSS_GET_REWARD
/// 월드보스 ::  보상 정보 요청
//==================================================================//
using System.Collections.Generic;


/// <summary>
/// Reward summary for the world boss; rank, score and total_users are long while upper_rate is a
/// float percentage of users.
/// </summary>
public class Result_WORLDBOSS_GET_REWARD : ResultPacket
{
    /// 얻은 순위
    public long rank ;	 
    /// 얻은 점수
    public long score ;	 
    /// 이전 회차 점수
    public long prev_score ;	 
    /// 이벤트에 참여한 유저 수
    public long total_users ;	 
    /// 상위 n% 
    public float upper_rate ;	 
    /// 보상 로드 정보			 
    public LordInfo lord_info  ;

    /// 보상 아이템
    public List<ItemInfo> reward_items ;

    /// 보상 크리쳐
    public List<MonsterInfo> reward_monsters;

    /// 레벨별 토벌 횟수 
    public int[] trophy_update_arr;
}
