//==================================================================//
/// Result Packet :: REQ_ACHIEVE_PERMANENT_ACCOUNT
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The permanent account achievement: completed when permanent_achieve_arr says so.
/// </summary>
public class Result_REQ_ACHIEVE_PERMANENT_ACCOUNT : ResultPacket
{
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
