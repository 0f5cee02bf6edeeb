//==================================================================//
/// Result Packet :: GET_MY_GUILD_INFO
/// 내 길드 정보
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_GUILD_INFO : ResultPacket
{
    public GuildInfo guild_info;
    public List<GuildCustomMember> guild_member;
    /// <summary>
    /// True when today's guild attendance reward was already taken.
    /// </summary>
    public bool is_attand_reward;
    /// <summary>
    /// Guild attendance count; an invalid value when there is none.
    /// </summary>
    public int attend_count;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
