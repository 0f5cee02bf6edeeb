using System.Collections.Generic;

/// <summary>
/// One owned rune. creatureInstanceID is the hero it is fitted to, -1 when none; data.runeSlot is
/// the RuneCategory slot it fits.
/// </summary>
public class InventoryRuneData : InventoryDataBase
{
    public RuneTable data;
    public long creatureInstanceID = -1;
    public int enchantCount;
    public int maxEnchantCount;
    /// <summary>
    /// How often the bound rune was taken off (belong_count); -1 for a rune that does not bind.
    /// </summary>
    public int unSetCount;
    public List<string> options = new List<string>();
    public bool isLock;

    public InventoryRuneData(RuneInfo info)
    {
        UpdateData(info);
    }

    public void UpdateData(RuneInfo info)
    {
        instanceId = info.rune_idx;
        creatureInstanceID = info.crs_idx;
        dataId = DataFunc.ConvertHexU32(info.rune_code);
        data = RuneTableManager.GetData(dataId);
        enchantCount = info.enchant_cnt;
        maxEnchantCount = info.max_enchant_cnt;
        unSetCount = info.belong_count;
        options = info.options != null ? new List<string>(info.options) : new List<string>();
        isLock = info.is_lock != 0;
    }

    public bool isBelong()
    {
        return unSetCount >= 0;
    }

    /// <summary>
    /// A visited lord's heroes have ids below -1, so only -1 means nobody.
    /// </summary>
    public bool isWeared()
    {
        return creatureInstanceID != -1;
    }

    public bool IsDisAssemblyLock()
    {
        return isLock;
    }
}
