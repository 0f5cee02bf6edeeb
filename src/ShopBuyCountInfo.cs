/// <summary>
/// A shop product bought at least once (GET_MY_INFO shop_buy_count_list).
/// </summary>
public class ShopBuyCountInfo
{
    /// <summary>
    /// The shop id as a number, as ShopManager.AddFirstPurchase takes it.
    /// </summary>
    public int shop_code;
}
