//==================================================================//
/// Result Packet :: METAL_PROCCESS
/// 제련 재료 합성 / 분해
//==================================================================//
using System.Collections.Generic;

public class Result_METAL_PROCCESS : ResultPacket
{
    /// <summary>
    /// The materials after the process, with their counts left.
    /// </summary>
    public List<ItemInfo> metal_info;
    public LordInfo lord_info;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
