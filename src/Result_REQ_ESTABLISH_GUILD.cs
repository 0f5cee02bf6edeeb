//==================================================================//
/// Result Packet :: REQ_ESTABLISH_GUILD
/// 길드 창설
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Holds only the four achievement fields, with the same names and types as
/// Result_REQ_ACHIEVE_PERMANENT_ACCOUNT; no guild data is carried here.
/// </summary>
public class Result_REQ_ESTABLISH_GUILD : ResultPacket
{
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
