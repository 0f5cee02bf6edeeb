/// <summary>
/// Purchase tiers of the account (GET_MY_INFO): this month's and the total.
/// </summary>
public class TotalTierInfo
{
    public int month_tier;
    public int total_tier;
}
