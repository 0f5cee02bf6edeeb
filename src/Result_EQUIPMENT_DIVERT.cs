//==================================================================//
/// Result Packet :: EQUIPMENT_DIVERT
/// 장비 전환
//==================================================================//
using System.Collections.Generic;

public class Result_EQUIPMENT_DIVERT : ResultPacket
{
    /// <summary>
    /// The equipment made by the divert.
    /// </summary>
    public EquipmentInfo equip_divert;
    /// <summary>
    /// The item used, with its count left.
    /// </summary>
    public ItemInfo item_used;
    public List<EquipBook> equip_books;
}
