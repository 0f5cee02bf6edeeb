/// <summary>
/// Where a contents shop (gold, guild, event coin shop) opens: set before the shop is asked for,
/// read by the shop window as it opens, and set back to the defaults once it is open.
/// </summary>
public class ContentsShopManager
{
    public static ContentsShopManager instance = new ContentsShopManager();

    /// <summary>
    /// The contents shop menu to open (None: the shop the request is for, as it opens by itself).
    /// </summary>
    public ShopContentMenuType openMenuType = ShopContentMenuType.None;

    /// <summary>
    /// Tab the shop opens at.
    /// </summary>
    public int startTabIndex;

    /// <summary>
    /// Product the shop's list shows first, -1 for none.
    /// </summary>
    public int startItemID = -1;

    /// <summary>
    /// Sets the menu, tab and first product the next contents shop opens at; with no arguments
    /// back to the defaults. The event coin shop and the shop lists read the tab and the product
    /// from ShopManager, so they are handed on there too.
    /// </summary>
    public void SetOpenUITab(ShopContentMenuType menuType = ShopContentMenuType.None, int tabIndex = 0, int itemId = -1)
    {
        openMenuType = menuType;
        startTabIndex = tabIndex;
        startItemID = itemId;

        if (menuType == ShopContentMenuType.CoinEvent)
        {
            ShopManager.instance.selectedEventTab = tabIndex;
        }
        ShopManager.instance.startItemID = itemId;
    }
}
