//==================================================================//
/// Result Packet :: GRADEUP_CREATURE
/// 잠재력 개조
//==================================================================//
using System.Collections.Generic;

public class Result_GRADEUP_CREATURE : ResultPacket
{
    /// <summary>
    /// manastone is the new total; negative when not sent.
    /// </summary>
    public LordInfo lord_info;
    public PotentialInfo potential_info;
    /// <summary>
    /// True when the daily achievement daily_achieve_code was just completed.
    /// </summary>
    public bool daily_achieve;
    public string daily_achieve_code;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
