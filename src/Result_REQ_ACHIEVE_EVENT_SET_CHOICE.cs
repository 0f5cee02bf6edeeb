//==================================================================//
/// Result Packet :: REQ_ACHIEVE_EVENT_SET_CHOICE
/// 이벤트 업적 3개중 1개 보상 보상받기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ACHIEVE_EVENT_SET_CHOICE : ResultPacket
{
    /// <summary>
    /// State after choosing one reward out of the offered choices.
    /// </summary>
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventRewardInfo> reward_infos;
}
