//==================================================================//
/// Result Packet :: REQ_MY_REWARD_PVP
/// PVP 시즌 보상
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The reward itself is read as a whole by PVPManager.TakeAndApplyReward.
/// </summary>
public class Result_REQ_MY_REWARD_PVP : ResultPacket
{
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
