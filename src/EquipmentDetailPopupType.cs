/// <summary>
/// Selects detail popup buttons: set values enable them, compose base hides the lock.
/// </summary>
public enum EquipmentDetailPopupType
{
    EquipmentSet_Hero,
    EquipmentSet_Inventory,
    EquipmentCompose_Base,
    EquipmentCompose_Ingredient,
}
