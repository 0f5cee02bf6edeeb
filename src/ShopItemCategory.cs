/// <summary>
/// Shop table's itemCategory of a shop item; None is no category.
/// </summary>
public enum ShopItemCategory
{
    None,
    Potion,
}
