using System.Collections.Generic;

/// <summary>
/// One owned piece of equipment. creatureInstanceID is the hero wearing it, -1 when nobody does.
/// </summary>
public class InventoryEquipmentData : InventoryDataBase
{
    public EquipTable data;
    public long creatureInstanceID = -1;
    public int enchantCount;
    public int maxEnchantCount;
    /// <summary>
    /// How often bound equipment was taken off (belong_count); the price of the next unequip is
    /// looked up with it. The server sends -1 for equipment that does not bind.
    /// </summary>
    public int unSetCount;
    public List<string> options = new List<string>();
    public bool isLock;

    public InventoryEquipmentData(EquipmentInfo info)
    {
        UpdateData(info);
    }

    public void UpdateData(EquipmentInfo info)
    {
        instanceId = info.equip_idx;
        creatureInstanceID = info.crs_idx;
        dataId = DataFunc.ConvertHexU32(info.equip_code);
        data = EquipTableManager.GetData(dataId);
        enchantCount = info.enchant_cnt;
        maxEnchantCount = info.max_enchant_cnt;
        unSetCount = info.belong_count;
        options = info.options != null ? new List<string>(info.options) : new List<string>();
        isLock = info.is_lock != 0;
    }

    /// <summary>
    /// Bound equipment costs gold (by unSetCount) to take off.
    /// </summary>
    public bool isBelong()
    {
        return unSetCount >= 0;
    }

    public bool isSetEquip()
    {
        return data != null && data.equipType == (byte)EquipType.Set;
    }

    public bool isPlatinumEquip()
    {
        return data != null && data.equipType == (byte)EquipType.Platinum;
    }

    /// <summary>
    /// A visited lord's heroes have ids below -1, so only -1 means nobody.
    /// </summary>
    public bool isWeared()
    {
        return creatureInstanceID != -1;
    }

    /// <summary>
    /// Locked equipment is left out of disassembly.
    /// </summary>
    public bool IsDisAssemblyLock()
    {
        return isLock;
    }
}
