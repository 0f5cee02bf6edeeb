/// <summary>
/// One owned soul gear. creatureInstanceID is the hero it is set on, -1 when none.
/// </summary>
public class InventorySoulGearData : InventoryDataBase
{
    public SoulGearTable data;
    public long creatureInstanceID = -1;
    public int enchantCount;

    /// <summary>
    /// loadTableData looks the gear's table row up (sg_code is a hex code); without it data stays
    /// null.
    /// </summary>
    public InventorySoulGearData(SoulGearInfo info, bool loadTableData)
    {
        UpdateData(info, loadTableData);
    }

    public void UpdateData(SoulGearInfo info, bool loadTableData = true)
    {
        instanceId = info.sg_idx;
        creatureInstanceID = info.crs_idx;
        dataId = DataFunc.ConvertHexU32(info.sg_code);
        enchantCount = info.enchant_cnt;
        if (loadTableData)
            data = SoulGearTableManager.GetDataWithValue(0, dataId);
    }

    /// <summary>
    /// A visited lord's heroes have ids below -1, so only -1 means nobody.
    /// </summary>
    public bool isWeared()
    {
        return creatureInstanceID != -1;
    }
}
