//==================================================================//
/// Result Packet :: WORLDBOSS_GET_RANK
/// 월드보스 ::  순위 요청
//==================================================================//
public class Result_WORLDBOSS_GET_RANK : ResultPacket
{
	/// 순위 정보 
	public WorldBossPacketStructure.RankInfo	my_rank_info;
    public int					total_count;
    /// <summary>
    /// Both ranking arrays are null until assigned, and both hold the same RankInfo type used by
    /// my_rank_info.
    /// </summary>
    public WorldBossPacketStructure.RankInfo[] ranking_list ;
    public WorldBossPacketStructure.RankInfo[] previous_ranking_list ;
}
