/// <summary>
/// A row of the package event control table: when and to whom the package popup popupId is
/// offered (read by PackageShopManager).
/// </summary>
public class PackageEventControl
{
    public int popupId;
    /// <summary>
    /// The offer runs from startDate up to, not including, endDate, written
    /// "yyyy-MM-dd HH:mm:ss" in the game's time; empty for no bound.
    /// </summary>
    public string startDate;
    public string endDate;
    /// <summary>
    /// Lord levels the package is offered to; 0 for no bound.
    /// </summary>
    public int minLordLevel;
    public int maxLordLevel;
    /// <summary>
    /// Shop id of the product whose purchase ends the offer (a package sold once); -1 for none.
    /// </summary>
    public int endShopId = -1;
    /// <summary>
    /// The screen (a PackageShopPopupSceneType) on whose opening the package pops up by itself,
    /// at most popupCountPerDay times a game day; -1 for a package only shown in the shop.
    /// </summary>
    public int popupScene = -1;
    public int popupCountPerDay;
}
