/// <summary>
/// One owned monster (material creature); its data is the creature table row of mon_code.
/// </summary>
public class InventoryMonsterData : InventoryDataBase
{
    public CreatureData data;
    public int level;

    public InventoryMonsterData(MonsterInfo info)
    {
        UpdateData(info);
    }

    public void UpdateData(MonsterInfo info)
    {
        instanceId = info.mon_idx;
        dataId = DataFunc.ConvertHexU32(info.mon_code);
        level = info.mon_level;
        data = CreatureDataManager.GetData(dataId);
    }
}
