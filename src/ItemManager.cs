using System;

/// <summary>
/// The item table (Tables/ItemManager.json), by itemId: what each item is called and shows.
/// </summary>
public class ItemManager
{
    public static ItemManager instance = new ItemManager();

    public Item[] data;

    public ItemManager()
    {
        data = GameTable.Load<Item>("ItemManager");
    }

    /// <summary>
    /// The row of an item id; null when the table has none.
    /// </summary>
    public static Item GetItem(int itemId)
    {
        return Array.Find(instance.data, row => row.itemId == itemId);
    }

    /// <summary>
    /// The item that keeps the alchemy points dismantling equipment of this grade gives (the
    /// alchemy table's alchemyItemId); -1 for a grade the table lacks.
    /// </summary>
    public int GetAlchemyItemID(int equipGrade)
    {
        AlchemyTable row = AlchemyTableManager.GetDataWithValue(0, equipGrade);
        return row != null ? row.alchemyItemId : -1;
    }
}
