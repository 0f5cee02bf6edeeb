//==================================================================//
/// Result Packet :: REQ_ACHIEVE_EVENT_REWARD
/// 이벤트 업적 보상받기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ACHIEVE_EVENT_REWARD : ResultPacket
{
    /// <summary>
    /// All three lists start null, so code reading them must test for null first.
    /// </summary>
    public List<AchievementEventInfo> activate_event_achieve = null;
    public List<AchievementEventInfo> activate_process_achieve = null;
    public List<AchievementEventRewardInfo> reward_info = null;
    /// <summary>
    /// Starting at false repeats the bool default, so an unassigned result reads false.
    /// </summary>
    public bool is_complet_reward = false;
}
