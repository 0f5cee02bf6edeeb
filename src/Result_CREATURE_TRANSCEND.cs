//==================================================================//
/// Result Packet :: CREATURE_TRANSCEND
/// 크리쳐 한계돌파
//==================================================================//
using System.Collections.Generic;

public class Result_CREATURE_TRANSCEND : ResultPacket
{
    /// <summary>
    /// Lord totals after the break (gold is the new total).
    /// </summary>
    public LordInfo lord_info;
    public CreatrureLevelMaxInfo creature_level_max;
    public CreatureInfo creature;
    public List<ItemInfo> item_list;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
