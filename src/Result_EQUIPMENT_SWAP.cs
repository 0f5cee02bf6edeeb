//==================================================================//
/// Result Packet :: EQUIPMENT_SWAP
/// 장비 교환
//==================================================================//

/// <summary>
/// Applied through ProcessSetEquipment, so it carries the Result_SET_EQUIPMENT fields.
/// </summary>
public class Result_EQUIPMENT_SWAP : Result_SET_EQUIPMENT
{
}
