/// <summary>
/// An event coin and the count held; ecoin_code 0 or less means no coin.
/// </summary>
public class EventCoinInfo
{
    public int ecoin_code;
    public int ecoin_count;
}
