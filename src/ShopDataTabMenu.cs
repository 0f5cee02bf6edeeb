/// <summary>
/// Tab of a shop list window; a shop product is shown under the tab equal to its ShopData.tap.
/// The uses name no tab.
/// </summary>
public enum ShopDataTabMenu
{
    None = 0,
}
