//==================================================================//
/// Result Packet :: WORLDBOSS_SHIP_SKILL_LEVELUP
/// 월드보스 :: 함선 스킬 레벨업
//==================================================================//
using System.Collections.Generic;

public class Result_WORLDBOSS_SHIP_SKILL_LEVELUP : ResultPacket
{
    /// <summary>
    /// Materials used, with their counts left.
    /// </summary>
    public List<ItemInfo> items;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public int[] trophy_update_arr;
}
