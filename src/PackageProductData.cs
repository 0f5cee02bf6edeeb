/// <summary>
/// One product of a package group, with its shop row.
/// </summary>
public class PackageProductData
{
    public ShopData packageShopData;

    public PackageProductData(ShopData packageShopData)
    {
        this.packageShopData = packageShopData;
    }
}
