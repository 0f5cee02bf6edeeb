//==================================================================//
/// Result Packet :: SET_EQUIPMENT
/// 장비 장착
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Result_SET_EQUIPMENT_LIST derives from this class without adding fields, so any field added or
/// removed here changes that reply too.
/// </summary>
public class Result_SET_EQUIPMENT : ResultPacket
{
    public List<EquipEquipmentInfo> equips;
    public LordInfo lord_info;
    /// <summary>
    /// Same achievement group as Result_REQ_ESTABLISH_GUILD.
    /// </summary>
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
