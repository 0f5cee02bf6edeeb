/// <summary>
/// A row of the shop table: one product, its price (each price is -1 when the product is not sold
/// for that currency) and its purchase limit (purchaselimittype is a LimitCountPeriodType).
/// </summary>
public class ShopData
{
    public int shopId;
    /// <summary>
    /// Shop list (ShopListTable.shoplistId) the product belongs to.
    /// </summary>
    public int tabId;
    /// <summary>
    /// Shop tab (a ShopDataTabMenu) the product is shown under.
    /// </summary>
    public int tap;
    public int displayNum;
    public string name;
    public string desc;
    /// <summary>
    /// A ShopCategory.
    /// </summary>
    public int category;
    /// <summary>
    /// A ShopItemCategory: what the product gives.
    /// </summary>
    public int itemCategory;
    public int itemId;
    public int count;
    public int countBonus;

    public int cashPrice;
    public int gamecashPrice;
    public int friendPrice;
    public int coinPrice;
    public int goldPrice;
    public int itemPrice;
    public float sale;

    public int purchaselimittype;
    public int purchasecountperlimit;

    /// <summary>
    /// Frame look of the product's list item.
    /// </summary>
    public int frame;
    /// <summary>
    /// A ShopIconTag (low byte).
    /// </summary>
    public int iconTag;
}
