//==================================================================//
/// Result Packet :: TRANSCEND_EQUIPMENT
/// 장비 초월
//==================================================================//
using System.Collections.Generic;

public class Result_TRANSCEND_EQUIPMENT : ResultPacket
{
    /// <summary>
    /// Gold left after the cost; left_cash_gold is the paid gold left.
    /// </summary>
    public int left_gold;
    public int left_cash_gold;
    public EquipmentInfo equipment;
    /// <summary>
    /// Enchant count of the equipment before the transcend.
    /// </summary>
    public int beforeEnchant_cnt;
    /// <summary>
    /// Enums.MaterialType of the material used.
    /// </summary>
    public int material_type;
    /// <summary>
    /// The item used when material_type is ITEM, with its count left.
    /// </summary>
    public ItemInfo item_used;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
