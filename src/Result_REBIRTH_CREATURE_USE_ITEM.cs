//==================================================================//
/// Result Packet :: REBIRTH_CREATURE_USE_ITEM
/// 크리쳐 즉시 환생 (아이템)
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Besides the creature and item_list, carries the daily and permanent achievement fields with the
/// same names, types and order as Result_REQ_RESULT_PVP.
/// </summary>
public class Result_REBIRTH_CREATURE_USE_ITEM : ResultPacket
{
    public CreatureInfo creature;
    /// <summary>
    /// Named item_list, as in Result_SOULGEAR_MAKE, not items as in Result_SHOP_BUY.
    /// </summary>
    public List<ItemInfo> item_list;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
