//==================================================================//
/// Result Packet :: WORLDBOSS_CANCEL_RESCUE
/// 월드보스 ::  토벌(시도) 중단 요청
//==================================================================//
public class Result_WORLDBOSS_CANCEL_RESCUE : ResultPacket
{
	/// <summary>
	/// Battle state returned after the world boss attempt is cancelled; the client takes this as
	/// the user's current battle info.
	/// </summary>
	public WorldBossPacketStructure.BattleInfo	battle_info;
}
