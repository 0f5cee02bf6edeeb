//==================================================================//
/// Result Packet :: EQUIPMENT_AUTO_GRADEUP
/// 장비 자동 강화
//==================================================================//

/// <summary>
/// Applied through the same path as a manual upgrade (ProcessGradeUpEquipment), so it carries the
/// Result_GRADEUP_EQUIPMENT fields.
/// </summary>
public class Result_EQUIPMENT_AUTO_GRADEUP : Result_GRADEUP_EQUIPMENT
{
    /// <summary>
    /// The item used for the upgrade, with its count left.
    /// </summary>
    public ItemInfo item;
}
