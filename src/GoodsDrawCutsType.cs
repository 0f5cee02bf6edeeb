/// <summary>
/// Use of the laboratory's cutting tool (SendGoodsDrawCuts).
/// </summary>
public enum GoodsDrawCutsType
{
    Normal = 0,
    Instant,
}
