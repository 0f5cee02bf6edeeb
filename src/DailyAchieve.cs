public class DailyAchieve
{
    /// <summary>
    /// acv_daily_code is a hex code whose first digit is the achievement type; daily_achieve is
    /// true when the achievement was just completed, daily_count is the progress count.
    /// </summary>
    public string acv_daily_code;
    public bool daily_achieve;
    public int daily_count;
}
