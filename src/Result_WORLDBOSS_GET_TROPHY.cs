//==================================================================//
/// Result Packet :: WORLDBOSS_GET_TROPHY
/// 트로피 목록 요청
//==================================================================//
public class Result_WORLDBOSS_GET_TROPHY : ResultPacket
{
	/// 트로피 정보
	public WorldBossPacketStructure.TrophyInfo[] trophy_info;

    /// 드루이드의 섬 공헌도 순위
		public WorldBossPacketStructure.TrophyStatistic[] trophy_statistic;
}
