/// <summary>
/// A row of the shop list table: one list (tab) of a shop, with its look. tagNew, tagHot and
/// tagSale are valid when the badge shows.
/// </summary>
public class ShopListTable
{
    public int shoplistId;
    public int shoplistType;
    public int displayNum;
    public string title;
    public string desText;
    public string icon;
    public string npcImage;
    public int tagNew;
    public int tagHot;
    public int tagSale;
}
