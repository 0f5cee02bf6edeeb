/// <summary>
/// Kind of sale event that ShopManager matches, together with shopId, to find a product's event.
/// </summary>
public enum ShopSellEventType
{
    ContentsShop,
}
