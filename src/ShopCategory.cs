/// <summary>
/// Shop table's category of a shop item; None is no category.
/// </summary>
public enum ShopCategory
{
    None,
    Jewel,
    Gold,
    ManaStone,
    Gene,
    Package,
    LordCostume,
    RandomSpecialCage01,
}
