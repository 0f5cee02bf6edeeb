using System.Collections.Generic;

/// <summary>
/// The items held, one stack per item: GetItem takes the stack's instance id (long) or the item's
/// data id (int). The server always sends a stack's new total; a total of 0 means it was used up.
/// </summary>
public class InventoryItemManager : InventoryManagerBase<InventoryItemData>
{
    public static InventoryItemManager instance = new InventoryItemManager();

    protected override bool isVisitable
    {
        get { return false; }
    }

    /// <summary>
    /// Gene items (data ids) obtained that the player has not been shown yet.
    /// </summary>
    public HashSet<int> newGeneOptainItems = new HashSet<int>();

    public InventoryItemData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    public InventoryItemData GetItem(int dataId)
    {
        return items.Find(item => item.dataId == dataId);
    }

    /// <summary>
    /// How many of the item are held, 0 when none.
    /// </summary>
    public int GetItemCount(int dataId)
    {
        InventoryItemData item = GetItem(dataId);
        return item != null ? item.count : 0;
    }

    /// <summary>
    /// How many of the item are held over all its stacks.
    /// </summary>
    public int ItemStackCount(int dataId)
    {
        int total = 0;
        foreach (InventoryItemData item in items)
        {
            if (item.dataId == dataId)
                total += item.count;
        }
        return total;
    }

    /// <summary>
    /// Takes the server's stack: the held stack is updated in place, or a new one added. A stack
    /// the server reports with nothing left is removed and null is returned.
    /// </summary>
    public InventoryItemData UpdateItem(ItemInfo info)
    {
        if (info == null)
            return null;

        InventoryItemData item = GetItem(info.item_idx);
        if (info.item_count <= 0)
        {
            if (item != null)
                RemoveItem(item.instanceId);
            return null;
        }

        if (item == null)
        {
            item = new InventoryItemData(info);
            AddItem(item);
        }
        else
        {
            item.UpdateData(info);
        }
        return item;
    }

    public void SaveNewGeneOptain(int itemCode)
    {
        newGeneOptainItems.Add(itemCode);
    }
}
