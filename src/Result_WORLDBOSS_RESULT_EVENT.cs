//==================================================================//
/// Result Packet :: WORLDBOSS_RESULT_EVENT
/// 월드보스 :: 이벤트 결과
//==================================================================//
using System.Collections.Generic;

public class Result_WORLDBOSS_RESULT_EVENT : ResultPacket
{
    public WorldBossPacketStructure.EventInfo[] event_info;
    /// <summary>
    /// Rewarded lord totals; a negative value was not sent.
    /// </summary>
    public LordInfo lord_info;
    /// <summary>
    /// Rewarded items with their new totals.
    /// </summary>
    public List<ItemInfo> items;
    public int[] trophy_update_arr;
}
