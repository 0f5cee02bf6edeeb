//==================================================================//
/// Result Packet :: WORLDBOSS_REQUEST_VOYAGE_FULL
/// 월드보스 ::  토벌(전투)요청
//==================================================================//
public class Result_WORLDBOSS_REQUEST_VOYAGE_FULL : ResultPacket
{
	/// 유저의 토벌 상태 정보 
	public WorldBossPacketStructure.BattleInfo	battle_info;
}
