//==================================================================//
/// Result Packet :: SEND_MAIL
/// 우정 포인트 보내기
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Has the daily and event achievement fields of Result_REQ_RESULT_PVP but no
/// permanent_achieve_arr, so permanent achievements have no place in this reply.
/// </summary>
public class Result_SEND_MAIL : ResultPacket
{
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
