/// <summary>
/// One event achievement reward entry (reward_info / reward_infos).
/// </summary>
public class AchievementEventRewardInfo
{
    public int event_id;
    /// <summary>
    /// The reward the player chose; -1 while none is chosen.
    /// </summary>
    public int reward_choice = -1;
}
