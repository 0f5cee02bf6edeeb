using System.Collections.Generic;

/// <summary>
/// Orders the products of a contents shop tab for display: by shopId, lowest first.
/// </summary>
public class ContentsShopItemSort : IComparer<ShopContentsData>
{
    public int Compare(ShopContentsData x, ShopContentsData y)
    {
        if (ReferenceEquals(x, y))
            return 0;
        if (x == null)
            return 1;
        if (y == null)
            return -1;

        return x.shopId.CompareTo(y.shopId);
    }
}
