/// <summary>
/// What a limit (daily) count counts; the server sends it as a number (daily_type).
/// </summary>
public enum LimitCountType
{
    RegionClear,
    DungeonClear,
    DailyReward,
    ShopPurchaseCount,
    DungeonMercenary,
    GuildRaidMercenary,
    ExpeditionMercenary,
}
