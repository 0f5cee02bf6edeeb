//==================================================================//
/// Result Packet :: SHOP_BUY_EVENT_ALL
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Several event coin shop products bought at once, applied through the shop purchase path; the
/// purchase count of each product bought is in daily_limit_counts.
/// </summary>
public class Result_SHOP_BUY_EVENT_ALL : Result_SHOP_BUY
{
    public List<DailyCountInfo> daily_limit_counts;
}
