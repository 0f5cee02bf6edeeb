//==================================================================//
/// Result Packet :: GET_ACHIEVENT_SCHEDULE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The schedule of event achievements: its version (achieve_time_idx, -1 when not sent) and the
/// event achievements active, in progress and their reward entries.
/// </summary>
public class Result_GET_ACHIEVENT_SCHEDULE : ResultPacket
{
    public int achieve_time_idx = -1;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
