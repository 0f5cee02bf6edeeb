//==================================================================//
/// Result Packet :: EQUIPMENT_DISASSEMBLE
/// 장비 분해 (연금)
//==================================================================//
using System.Collections.Generic;

public class Result_EQUIPMENT_DISASSEMBLE : ResultPacket
{
    /// <summary>
    /// The equipment taken apart and what each gave; each piece is removed from the inventory.
    /// </summary>
    public List<DisassemblyRewardResult> disassembles;
    /// <summary>
    /// Set equipment made by the alchemy; null when none was made.
    /// </summary>
    public EquipmentAlchemyInfo alchemy;
    /// <summary>
    /// Items after the disassembly, keyed by the server; only the values are applied.
    /// </summary>
    public Dictionary<string, ItemInfo> items;
    public List<EquipBook> equip_books;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
    /// <summary>
    /// Optional; null when no lord value changed.
    /// </summary>
    public LordInfo lord_info;
}
