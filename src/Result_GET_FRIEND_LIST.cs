//==================================================================//
/// Result Packet :: GET_FRIEND_LIST
/// 친구 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_FRIEND_LIST : ResultPacket
{
    /// <summary>
    /// Friend entries of the lord; the four achievement lists below come in the same response, the
    /// same group that GET_MY_GUILD_INFO and LOGIN also carry.
    /// </summary>
    public List<LordFriend> friend_lists;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
