/// <summary>
/// Use of the laboratory's prescription tool (SendGoodsReceipt).
/// </summary>
public enum GoodsReceiptType
{
    Normal = 0,
    Instant,
}
