/// <summary>
/// Package popup kind (the package popup table's popupType): PackageShop shows in the package shop
/// (the integrated shop's package button is on for it), PackageShopNone in the special package shop.
/// </summary>
public enum PackagePopupType
{
    PackageShopNone = 1,
    PackageShop = 13,
}
