//==================================================================//
/// Result Packet :: SMELT_EQUIPMENT
/// 장비 제련
//==================================================================//
using System.Collections.Generic;

public class Result_SMELT_EQUIPMENT : ResultPacket
{
    /// <summary>
    /// The material used, with its count left.
    /// </summary>
    public ItemInfo metal_info;
    public EquipmentInfo equipment;
    public LordInfo lord_info;
    public List<EquipBook> equip_books;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
