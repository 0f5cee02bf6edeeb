/// <summary>
/// Kinds of achievement reply raised to listeners; an active achievement tab redraws its list on
/// any of them.
/// </summary>
public enum AchievementNetworkEventType
{
    GetAchievementsSucceed,
    GetAchievementsFailed,
    GetAchievementRewardSucceeded,
    GetAchievementRewardFailed,
}
