/// <summary>
/// One package popup as the server counts it (GET_MY_SHOP_POPUP_INFO): popup_code is the popup's
/// id (PackagePopUpTable.popupId), show_count how often it popped up today, expired whether its
/// offer ended for the account.
/// </summary>
public class ShopPopupInfo
{
    public int popup_code;
    public int show_count;
    public bool expired;
}
