/// <summary>
/// Use of the laboratory's collect tool (SendGoodsCollection).
/// </summary>
public enum GoodsCollectionType
{
    Normal = 0,
    Instant,
}
