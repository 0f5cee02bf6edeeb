/// <summary>
/// The cash price table (Tables/CashPriceTableManager.json): the real money price of a shop
/// product's cashPrice tier.
/// </summary>
public class CashPriceTableManager
{
    public static CashPriceTableManager instance = new CashPriceTableManager();

    public CashPriceTable[] data;

    public CashPriceTableManager()
    {
        data = GameTable.Load<CashPriceTable>("CashPriceTableManager");
    }

    /// <summary>
    /// The first row whose column at valueIndex (0: cashPrice) holds value; null when none does.
    /// </summary>
    public static CashPriceTable GetDataWithValue(int valueIndex, object value)
    {
        return GameTable.FindWithValue(instance.data, valueIndex, value);
    }
}
