/// <summary>
/// One owned piece of equipment. creatureInstanceID is the hero wearing it, -1 when nobody does
/// (InventoryWearableDataBase).
/// </summary>
public class InventoryEquipmentData : InventoryWearableDataBase<EquipmentInfo>
{
    public EquipTable data;

    public InventoryEquipmentData(EquipmentInfo info)
    {
        UpdateData(info);
    }

    public override void UpdateData(EquipmentInfo info)
    {
        instanceId = info.equip_idx;
        dataId = DataFunc.ConvertHexU32(info.equip_code);
        data = EquipTableManager.GetData(dataId);
        UpdateWearData(info.crs_idx, info.enchant_cnt, info.max_enchant_cnt, info.belong_count, info.options, info.is_lock);
    }

    public bool isSetEquip()
    {
        return data != null && data.equipType == (byte)EquipType.Set;
    }

    public bool isPlatinumEquip()
    {
        return data != null && data.equipType == (byte)EquipType.Platinum;
    }
}
