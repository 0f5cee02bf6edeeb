//==================================================================//
/// Result Packet :: GUILD_NAME
/// 길드 이름 변경
//==================================================================//
using System.Collections.Generic;

public class Result_GUILD_NAME : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// Only the new name comes back as a string, not a whole GuildInfo as GUILD_MARK returns;
    /// lord_info above is sent beside it.
    /// </summary>
    public string guild_name;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
