/// <summary>
/// Contents shop menu kind; None, numbered 0, is any field's default.
/// </summary>
public enum ShopContentMenuType
{
    None,
    CoinEvent,
}
