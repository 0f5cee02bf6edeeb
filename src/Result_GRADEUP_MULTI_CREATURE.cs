//==================================================================//
/// Result Packet :: GRADEUP_MULTI_CREATURE
/// 잠재력 10연 개조
//==================================================================//
using System.Collections.Generic;

public class Result_GRADEUP_MULTI_CREATURE : ResultPacket
{
    /// <summary>
    /// manastone is the new total; negative when not sent.
    /// </summary>
    public LordInfo lord_info;
    /// <summary>
    /// The ten candidates; is_update false when none were made.
    /// </summary>
    public PotentialMultiInfo potential_info;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
