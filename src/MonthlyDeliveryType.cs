/// <summary>
/// Monthly delivery (coocoo gift) product a shop code sells, as ShopDataManager
/// GetShopDataForMonthlyDelivery tells it; None for a shop code that is no monthly delivery. The
/// uses name no product.
/// </summary>
public enum MonthlyDeliveryType
{
    None = 0,
}
