using System;

/// <summary>
/// The shop suggestion table (Tables/ShopSuggestionTableManager.json): the banners (type 0),
/// package button (type 1) and event button (type 2) of the integrated shop. ShopType is the shop
/// the next shop list reply opens.
/// </summary>
public class ShopSuggestionTableManager
{
    public static ShopSuggestionTableManager instance = new ShopSuggestionTableManager();

    public ShopSuggestionTable[] data;
    public ShopType ShopType = ShopType.NormalShop;

    public ShopSuggestionTableManager()
    {
        data = GameTable.Load<ShopSuggestionTable>("ShopSuggestionTableManager");
    }

    /// <summary>
    /// The suggestions of a type in table order, as a new array (empty when none).
    /// </summary>
    public ShopSuggestionTable[] GetDataByType(int type)
    {
        return Array.FindAll(data, row => row.type == type);
    }

    /// <summary>
    /// Opens what a tapped banner suggests. A package (suggestionItemType 0) opens the package
    /// shop at that package, the special package shop for a PackageShopNone popup; an event
    /// (suggestionItemType 1) opens the event coin shop. Both ask the server for the shop list,
    /// whose reply opens the shop.
    /// </summary>
    public void ClickShopSuggestionTable(int suggestionId)
    {
        ShopSuggestionTable suggestion = Array.Find(data, row => row.suggestionId == suggestionId);
        if (suggestion == null)
            return;

        if (suggestion.suggestionItemType == 0)
        {
            PackagePopUpTable popup = PackagePopUpTableManager.GetData(suggestion.suggestionItemId);
            if (popup == null)
                return;

            ShopType = popup.popupType == (int)PackagePopupType.PackageShopNone ? ShopType.SpecialPackageShop : ShopType.PackageShop;
            PackagePopUpTableManager.instance.PackagePopUpTableID = popup.popupId;
        }
        else if (suggestion.suggestionItemType == 1)
        {
            ShopType = ShopType.EventShop;
            ContentsShopManager.instance.SetOpenUITab(ShopContentMenuType.CoinEvent, 0, -1);
        }
        else
        {
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendShopDataList();
    }
}
