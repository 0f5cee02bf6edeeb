/// <summary>
/// A row of the contents shop table (coin shops inside game contents). purchaseType is the
/// item code of the coin paid; eventCode is invalid for products outside a coin event.
/// </summary>
public class ShopContentsData
{
    public int shopId;
    public int content;
    public int tab;
    public int eventCode;
    public int purchaseType;
    public int purchaseNum;
    public int purchasecountperlimit;
}
