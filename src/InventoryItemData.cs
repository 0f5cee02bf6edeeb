/// <summary>
/// One owned stack of an item; count is the number held, name the item's name in the item table.
/// </summary>
public class InventoryItemData : InventoryDataBase
{
    public int count;

    public string name
    {
        get
        {
            Item item = ItemManager.GetItem(dataId);
            return item != null ? item.name : string.Empty;
        }
    }

    public InventoryItemData(ItemInfo info)
    {
        UpdateData(info);
    }

    public void UpdateData(ItemInfo info)
    {
        instanceId = info.item_idx;
        dataId = DataFunc.ConvertHexU32(info.item_code);
        count = info.item_count;
    }
}
