/// <summary>
/// One change of the set-equipment reply: equipment equip_idx was put on ("E") or taken off
/// ("I", equip_state) hero crs_idx. belong_count is the bound equipment's unequip count.
/// </summary>
public class EquipEquipmentInfo
{
    public long equip_idx = -1;
    public long crs_idx = -1;
    public string equip_state = string.Empty;
    public int belong_count;
}
