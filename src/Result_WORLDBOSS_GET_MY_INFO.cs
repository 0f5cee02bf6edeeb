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
}
