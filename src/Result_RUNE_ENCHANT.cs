//==================================================================//
/// Result Packet :: RUNE_ENCHANT
/// 룬 강화
//==================================================================//
using System.Collections.Generic;

public class Result_RUNE_ENCHANT : ResultPacket
{
    /// <summary>
    /// gold and cash_gold are the new totals.
    /// </summary>
    public LordInfo lord_info;
    public bool is_success;
    /// <summary>
    /// The upgraded rune; read only on success.
    /// </summary>
    public RuneInfo update_rune;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
