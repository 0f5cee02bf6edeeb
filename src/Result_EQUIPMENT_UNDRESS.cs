//==================================================================//
/// Result Packet :: EQUIPMENT_UNDRESS
/// 장비 해제
//==================================================================//

/// <summary>
/// Applied through ProcessSetEquipment, so it carries the Result_SET_EQUIPMENT fields.
/// </summary>
public class Result_EQUIPMENT_UNDRESS : Result_SET_EQUIPMENT
{
}
