/// <summary>
/// A row of the achievement table (AchieveDataManager), found by its managed achievement id.
/// resourceCount is how many of the reward (gene or item) the achievement gives.
/// </summary>
public class AchieveData
{
    public int managedAchievementId;
    public int resourceCount;
}
