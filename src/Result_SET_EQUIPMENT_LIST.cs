//==================================================================//
/// Result Packet :: SET_EQUIPMENT_LIST
/// 장비 일괄 장착
//==================================================================//

/// <summary>
/// Applied through ProcessSetEquipment, so it carries the Result_SET_EQUIPMENT fields.
/// </summary>
public class Result_SET_EQUIPMENT_LIST : Result_SET_EQUIPMENT
{
}
