//==================================================================//
/// Result Packet :: REQ_ACHIEVE_EVENT_REWARD_FINAL
/// 이벤트 업적 최종 보상 받기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ACHIEVE_EVENT_REWARD_FINAL : ResultPacket
{
    /// <summary>
    /// Event achievements and reward entries after the final reward was taken.
    /// </summary>
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventRewardInfo> reward_infos;
}
