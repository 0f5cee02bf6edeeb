using System.Collections.Generic;

/// <summary>
/// Alchemy part of an EQUIPMENT_DISASSEMBLE reply: the set equipment it made and the counts after.
/// </summary>
public class EquipmentAlchemyInfo
{
    /// <summary>
    /// Index of the new set equipment whose option card is shown first.
    /// </summary>
    public long set_equipment_index;
    /// <summary>
    /// The alchemy item, with its count left; null when unchanged.
    /// </summary>
    public ItemInfo item;
    public AlchemySetEquipmentsCount set_equipments_count;
    public List<EquipmentInfo> equipments;
}
