/// <summary>
/// One event achievement reward entry (reward_info / reward_infos).
/// </summary>
public class AchievementEventRewardInfo
{
}
