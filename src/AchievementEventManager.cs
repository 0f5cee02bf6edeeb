using System.Collections.Generic;

/// <summary>
/// The event achievements the server has active for the player: the event ones
/// (activate_event_achieve), the ones in progress (activate_process_achieve) and their reward
/// entries (reward_info). Each reply that carries a list brings the whole current list, which
/// replaces the one held.
/// </summary>
public class AchievementEventManager
{
    public static AchievementEventManager instance = new AchievementEventManager();

    public List<AchievementEventInfo> eventAchievementList = new List<AchievementEventInfo>();
    public List<AchievementEventInfo> processAchievementList = new List<AchievementEventInfo>();
    public List<AchievementEventRewardInfo> rewardInfoList = new List<AchievementEventRewardInfo>();

    /// <summary>
    /// Version of the event achievement schedule the client holds, sent with the schedule request
    /// (0 when none is held).
    /// </summary>
    public int event_time_idx;

    /// <summary>
    /// Takes the active achievements of a reply: the event list (isEventAchievement) or the list
    /// in progress. With isNotify, a list that brings more achievements than were held raises the
    /// achievement menu mark; replies handled during a direction or the tutorial pass false.
    /// </summary>
    public void UpdateAchievementEventList(List<AchievementEventInfo> list, bool isEventAchievement = true, bool isNotify = true)
    {
        if (list == null)
            return;

        List<AchievementEventInfo> target = isEventAchievement ? eventAchievementList : processAchievementList;
        int previousCount = target.Count;
        target.Clear();
        target.AddRange(list);

        if (isNotify && list.Count > previousCount)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }
    }

    public void UpdateAchievementEventRewardInfo(List<AchievementEventRewardInfo> list)
    {
        if (list == null)
            return;

        rewardInfoList.Clear();
        rewardInfoList.AddRange(list);
    }
}
