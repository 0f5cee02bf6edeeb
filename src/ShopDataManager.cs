using System;
using System.Collections.Generic;

/// <summary>
/// The shop table (Tables/ShopDataManager.json): every product, by shopId (the product's hex shop
/// code as a number). A product's tabId is the shop list (ShopListTable) it is sold in; some lists
/// are not shown as shops but price something:
/// - the monthly delivery (coocoo gift) list: its products, in displayNum order, are the monthly
///   delivery kinds 1, 2, … (MonthlyDeliveryType);
/// - the unset lists: taking off bound equipment or a bound rune the nth time (unSetCount n, from
///   0) costs what the list's nth product in displayNum order costs, the last one for every time
///   after it.
/// </summary>
public class ShopDataManager
{
    public const int MonthlyDeliveryShopListId = 1500;
    public const int EquipUnSetShopListId = 1800;
    public const int RuneUnSetShopListId = 1810;

    public static ShopDataManager instance = new ShopDataManager();

    public ShopData[] data;

    public ShopDataManager()
    {
        data = GameTable.Load<ShopData>("ShopDataManager");
    }

    /// <summary>
    /// The product of a shop id; null when the table has none.
    /// </summary>
    public static ShopData GetData(int shopId)
    {
        return Array.Find(instance.data, row => row.shopId == shopId);
    }

    /// <summary>
    /// The monthly delivery kind a product sells; None for a product outside the monthly delivery
    /// list or unknown.
    /// </summary>
    public static MonthlyDeliveryType GetShopDataForMonthlyDelivery(int shopId)
    {
        List<ShopData> deliveries = instance.GetProductsInList(MonthlyDeliveryShopListId);
        int index = deliveries.FindIndex(row => row.shopId == shopId);
        return index < 0 ? MonthlyDeliveryType.None : (MonthlyDeliveryType)(index + 1);
    }

    /// <summary>
    /// The product that prices taking off bound equipment taken off unSetCount times before; null
    /// for equipment that does not bind (-1) or when there is no such product.
    /// </summary>
    public ShopData GetDataWithEquipUnSetCount(int unSetCount)
    {
        return GetUnSetProduct(EquipUnSetShopListId, unSetCount);
    }

    /// <summary>
    /// The product that prices taking off a bound rune taken off unSetCount times before; null for
    /// a rune that does not bind (-1) or when there is no such product.
    /// </summary>
    public ShopData GetDataWithRuneUnSetCount(int unSetCount)
    {
        return GetUnSetProduct(RuneUnSetShopListId, unSetCount);
    }

    private ShopData GetUnSetProduct(int shopListId, int unSetCount)
    {
        if (unSetCount < 0)
            return null;

        List<ShopData> prices = GetProductsInList(shopListId);
        if (prices.Count == 0)
            return null;

        return prices[Math.Min(unSetCount, prices.Count - 1)];
    }

    /// <summary>
    /// The products of a shop list in displayNum order (table order among equal numbers).
    /// </summary>
    private List<ShopData> GetProductsInList(int shopListId)
    {
        List<ShopData> products = new List<ShopData>(Array.FindAll(data, row => row.tabId == shopListId));
        // List.Sort is not stable; the table index breaks ties.
        products.Sort((a, b) =>
        {
            int order = a.displayNum.CompareTo(b.displayNum);
            return order != 0 ? order : Array.IndexOf(data, a).CompareTo(Array.IndexOf(data, b));
        });
        return products;
    }
}
