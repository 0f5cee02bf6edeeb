/// <summary>
/// Contents shop events: a shop item update request and a buy reply.
/// </summary>
public enum ContentsShopEvent
{
    RequstUpdateShopItem,
    ResponseBuyContentShopItem,
}
