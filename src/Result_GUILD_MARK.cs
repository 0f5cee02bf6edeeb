//==================================================================//
/// Result Packet :: GUILD_MARK
/// 길드 마크 변경
//==================================================================//
using System.Collections.Generic;

public class Result_GUILD_MARK : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// The whole guild comes back after the change, while GUILD_NAME returns only the new name
    /// string; neither result carries permanent_achieve_arr.
    /// </summary>
    public GuildInfo guild_info;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
