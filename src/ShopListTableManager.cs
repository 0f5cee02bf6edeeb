using System;

/// <summary>
/// The shop list table (Tables/ShopListTableManager.json). Lists nest: the lists shown in the
/// normal shop have shoplistType 0, the gacha banners 1, and a list's tabs have the list's
/// shoplistId as their shoplistType. Products (ShopData.tabId) belong to the innermost list.
/// </summary>
public class ShopListTableManager
{
    public static ShopListTableManager instance = new ShopListTableManager();

    public ShopListTable[] data;

    public ShopListTableManager()
    {
        data = GameTable.Load<ShopListTable>("ShopListTableManager");
    }

    /// <summary>
    /// The list of a shoplistId; null when the table has none.
    /// </summary>
    public ShopListTable GetDataByShopListID(int shoplistId)
    {
        return Array.Find(data, row => row.shoplistId == shoplistId);
    }

    /// <summary>
    /// The lists of a shoplistType in table order, as a new array (empty when none).
    /// </summary>
    public ShopListTable[] GetDataByShopListType(int shoplistType)
    {
        return Array.FindAll(data, row => row.shoplistType == shoplistType);
    }
}
