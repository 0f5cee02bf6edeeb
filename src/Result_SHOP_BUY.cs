//==================================================================//
/// Result Packet :: SHOP_BUY
/// 상점 구매
//==================================================================//
using System.Collections.Generic;

public class Result_SHOP_BUY : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// The purchase count of a limited product; null when it has no limit.
    /// </summary>
    public DailyCountInfo daily_limit_count;
    /// <summary>
    /// Items spent, with their counts left.
    /// </summary>
    public List<ItemInfo> use_items;
}
