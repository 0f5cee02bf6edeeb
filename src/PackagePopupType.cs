/// <summary>
/// Package popup kind (the package popup table's popupType): PackageShop shows in the normal shop,
/// PackageShopNone in the special package shop.
/// </summary>
public enum PackagePopupType
{
    PackageShop,
    PackageShopNone,
}
