//==================================================================//
/// Result Packet :: REQ_ACHIEVE_EVENT_GET_CHOICE
/// 이벤트 업적 3개중 1개 보상 보상 정보 조회
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ACHIEVE_EVENT_GET_CHOICE : ResultPacket
{
    /// <summary>
    /// Same shape as the set-choice result, used to read the choice state without changing it.
    /// </summary>
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventRewardInfo> reward_infos;
}
