/// <summary>
/// A row of the cash price table (CashPriceTableManager), looked up by the shop's cashPrice
/// (value column 0). cny is the price in yuan.
/// </summary>
public class CashPriceTable
{
    public int cashPrice;
    public int cny;
}
