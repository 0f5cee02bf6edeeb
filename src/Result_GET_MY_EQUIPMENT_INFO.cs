//==================================================================//
/// Result Packet :: GET_MY_EQUIPMENT_INFO
/// 내 장비
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_EQUIPMENT_INFO : ResultPacket
{
    /// <summary>
    /// The lord's equipment as EquipmentInfo; GRADEUP_EQUIPMENT returns a single EquipmentInfo of
    /// this type after an upgrade.
    /// </summary>
    public List<EquipmentInfo> equipments;
}
