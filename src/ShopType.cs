/// <summary>
/// Shop a package suggestion is shown in.
/// </summary>
public enum ShopType
{
    NormalShop,
    EventShop,
    PackageShop,
    SpecialPackageShop,
}
