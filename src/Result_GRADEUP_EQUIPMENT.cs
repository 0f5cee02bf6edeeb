//==================================================================//
/// Result Packet :: GRADEUP_EQUIPMENT
/// 장비 강화
//==================================================================//
using System.Collections.Generic;

public class Result_GRADEUP_EQUIPMENT : ResultPacket
{
    /// <summary>
    /// Gold left after the cost; left_cash_gold is the paid gold left.
    /// </summary>
    public int left_gold;
    public int left_cash_gold;
    public bool is_success;
    /// <summary>
    /// The upgraded equipment; read only on success.
    /// </summary>
    public EquipmentInfo equipment;
    public EventCoinInfo event_coin;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
