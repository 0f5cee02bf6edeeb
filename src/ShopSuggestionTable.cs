/// <summary>
/// A row of the shop suggestion (banner) table. suggestionItemType 0 points at a package popup
/// (suggestionItemId is its popupId), 1 at an event. image2 is a creature id in hex digits.
/// </summary>
public class ShopSuggestionTable
{
    public int suggestionId;
    public int type;
    public int displayNum;
    public string title;
    public string desText;
    public string image;
    public string image1;
    public int image2;
    public int suggestionImageType;
    public int suggestionItemType;
    public int suggestionItemId;
}
