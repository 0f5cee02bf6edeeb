//==================================================================//
/// Result Packet :: EQUIPMENT_OPTION_CHANGE
/// 장비 옵션 변경
//==================================================================//
using System.Collections.Generic;

public class Result_EQUIPMENT_OPTION_CHANGE : ResultPacket
{
    public EquipmentInfo equipment;
    /// <summary>
    /// The stone used, with its count left.
    /// </summary>
    public ItemInfo used_item;
    public List<PermanentAchieve> permanent_achieve_arr;
}
