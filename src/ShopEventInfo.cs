using System;

/// <summary>
/// A sale event on one shop product, as the server lists it (GET_MY_SHOP_EVENT_INFO).
/// </summary>
public class ShopEventInfo
{
    public int shopId;
    public ShopSellEventType sellEventType;
    public DateTime startDate;
    public DateTime endDate;

}
