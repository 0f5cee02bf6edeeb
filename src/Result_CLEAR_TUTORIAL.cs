//==================================================================//
/// Result Packet :: CLEAR_TUTORIAL
/// 튜토리얼 완료
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Carries only the achievement lists that other replies such as GAME_RESULT also send: permanent
/// achievements, and the event achievements active, in progress and their reward entries.
/// </summary>
public class Result_CLEAR_TUTORIAL : ResultPacket
{
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
