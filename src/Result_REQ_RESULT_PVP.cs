//==================================================================//
/// Result Packet :: REQ_RESULT_PVP
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// A ranked match's result: the lord and the items won (new totals), the honour point after it and
/// the standing (rank zero-based, -1 when not sent; grade_code a hex grade code), and the
/// achievements it completed.
/// </summary>
public class Result_REQ_RESULT_PVP : ResultPacket
{
    public LordInfo lord_info;
    public List<ItemInfo> items;
    public int pvp_point = -1;
    public int my_rank = -1;
    public string grade_code;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
