/// <summary>
/// A row of the item table (ItemManager): itemId is the item's hex code as a number (0x600101 is
/// 6291713); icon is the name of the item's sprite.
/// </summary>
public class Item
{
    public int itemId;
    public string name;
    public string desc;
    public string icon;
}
