using System.Collections.Generic;

/// <summary>
/// Orders shop products for display: by displayNum, then by shopId.
/// </summary>
public class ShopItemDisplaySort : IComparer<ShopData>
{
    public int Compare(ShopData x, ShopData y)
    {
        if (ReferenceEquals(x, y))
            return 0;
        if (x == null)
            return 1;
        if (y == null)
            return -1;

        int result = x.displayNum.CompareTo(y.displayNum);
        if (result != 0)
            return result;

        return x.shopId.CompareTo(y.shopId);
    }
}
