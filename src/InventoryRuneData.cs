/// <summary>
/// One owned rune. creatureInstanceID is the hero it is fitted to, -1 when none
/// (InventoryWearableDataBase); data.runeSlot is the RuneCategory slot it fits.
/// </summary>
public class InventoryRuneData : InventoryWearableDataBase<RuneInfo>
{
    public RuneTable data;

    public InventoryRuneData(RuneInfo info)
    {
        UpdateData(info);
    }

    public override void UpdateData(RuneInfo info)
    {
        instanceId = info.rune_idx;
        dataId = DataFunc.ConvertHexU32(info.rune_code);
        data = RuneTableManager.GetData(dataId);
        UpdateWearData(info.crs_idx, info.enchant_cnt, info.max_enchant_cnt, info.belong_count, info.options, info.is_lock);
    }
}
