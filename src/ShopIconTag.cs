/// <summary>
/// Badge of a shop product (the low byte of ShopData.iconTag): none, "new" or "hot".
/// </summary>
public enum ShopIconTag : byte
{
    None = 0,
    New = 1,
    Hot = 2,
}
