/// <summary>
/// Keys of the shop messages in the string table; None is no message. An entry used as a
/// string.Format format holds the placeholders its callers pass.
/// </summary>
public enum ShopPopupMessage
{
    None,
    BuyItem,
    CompletedItemBuy,
    BuyDailyLimitCount,
    BuyPeriodLimitCount,
    DailyPurchasedItem,
    BuyRebirthMaterialMonster,
    CurrentCountDesc,
    ItemNationalCount,
}
