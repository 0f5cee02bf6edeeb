public class DailyCountInfo
{
    /// <summary>
    /// daily_code is the hex code of what is counted (a region, a dungeon, a friend …) for
    /// daily_type.
    /// </summary>
    public LimitCountType daily_type;
    public string daily_code;
}
