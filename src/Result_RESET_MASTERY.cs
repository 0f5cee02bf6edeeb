//==================================================================//
/// Result Packet :: RESET_MASTERY
/// 로드 마스터리 초기화
//==================================================================//
using System.Collections.Generic;

public class Result_RESET_MASTERY : ResultPacket
{
    /// <summary>
    /// Read without a null check.
    /// </summary>
    public LordInfo lord_info;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
