/// <summary>
/// One owned costume. creatureInstanceID is the hero wearing it: -1 for nobody, 0 for the lord.
/// </summary>
public class InventoryCostumeData : InventoryDataBase
{
    public CostumeData data;
    public long creatureInstanceID = -1;

    public InventoryCostumeData(CostumeInfo info)
    {
        UpdateData(info);
    }

    /// <summary>
    /// costume_code is a decimal table code.
    /// </summary>
    public void UpdateData(CostumeInfo info)
    {
        instanceId = info.costume_idx;
        creatureInstanceID = info.crs_idx;
        int code;
        dataId = int.TryParse(info.costume_code, out code) ? code : -1;
        data = CostumeDataManager.GetDataWithValue(0, dataId);
    }
}
