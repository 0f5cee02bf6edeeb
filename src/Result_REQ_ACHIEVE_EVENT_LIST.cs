//==================================================================//
/// Result Packet :: REQ_ACHIEVE_EVENT_LIST
/// 이벤트 업적 리스트 가져오기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ACHIEVE_EVENT_LIST : ResultPacket
{
    /// <summary>
    /// Both achievement lists start null, as does reward_infos without an initializer, so readers
    /// must check for null before iterating.
    /// </summary>
    public List<AchievementEventInfo> activate_event_achieve = null;
    public List<AchievementEventInfo> activate_process_achieve = null;
    public List<AchievementEventRewardInfo> reward_infos;
}
