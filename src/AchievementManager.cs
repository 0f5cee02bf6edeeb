using System;
using System.Collections.Generic;

/// <summary>
/// The player's achievements, one list per tab (AchievementType). An achievement's code
/// (managedId, six hex digits) starts with its tab: the first hex digit is the AchievementType.
/// An achievement the server reports as completed becomes rewardable until its reward is taken.
/// </summary>
public class AchievementManager
{
    public static AchievementManager instance = new AchievementManager();

    private readonly Dictionary<AchievementType, List<Achievement>> achievements = new Dictionary<AchievementType, List<Achievement>>();

    public int achievementPoint;

    /// <summary>
    /// Set when a reply says the daily achievements were reset on the server: the achievement
    /// window then asks for the daily update before it shows the list.
    /// </summary>
    public bool isDailyAchieveReset;

    /// <summary>
    /// Whether the permanent account achievement was asked for since the login.
    /// </summary>
    public bool isRequestedPermanentAccount;

    /// <summary>
    /// The tab of an achievement code: its first of six hex digits.
    /// </summary>
    public static AchievementType GetAchievementType(int managedId)
    {
        return (AchievementType)((managedId >> 20) & 0xF);
    }

    /// <summary>
    /// Forgets every achievement and the points, before the login asks for them again.
    /// </summary>
    public void Clear()
    {
        achievements.Clear();
        achievementPoint = 0;
        isDailyAchieveReset = false;
        isRequestedPermanentAccount = false;
    }

    public int GetCount(AchievementType achievementType)
    {
        List<Achievement> list;
        return achievements.TryGetValue(achievementType, out list) ? list.Count : 0;
    }

    /// <summary>
    /// The achievement at the position in the tab's list; null past its end.
    /// </summary>
    public Achievement GetAchievementAt(AchievementType achievementType, int index)
    {
        List<Achievement> list;
        if (achievements.TryGetValue(achievementType, out list) == false || index < 0 || index >= list.Count)
            return null;

        return list[index];
    }

    /// <summary>
    /// The achievement of the tab with the id: its whole code, or its number within the tab (the
    /// code without the tab digit). Null when the player has none.
    /// </summary>
    public Achievement GetAchievement(AchievementType achievementType, int achievementId)
    {
        List<Achievement> list;
        if (achievements.TryGetValue(achievementType, out list) == false)
            return null;

        Achievement found = list.Find(element => element.managedId == achievementId);
        if (found == null)
            found = list.Find(element => (element.managedId & 0xFFFFF) == achievementId);
        return found;
    }

    public bool IsExistAchievement(AchievementType achievementType, int achievementId)
    {
        return GetAchievement(achievementType, achievementId) != null;
    }

    /// <summary>
    /// Whether an achievement of the tab waits for its reward to be taken.
    /// </summary>
    public bool IsExistRewardableAchievement(AchievementType achievementType)
    {
        List<Achievement> list;
        return achievements.TryGetValue(achievementType, out list) && list.Exists(element => element.isRewardable);
    }

    /// <summary>
    /// The server reported the achievement as completed: it becomes rewardable, and is returned to
    /// be shown as a notification. An achievement the client did not hold yet is added to its tab.
    /// An invalid code returns null.
    /// </summary>
    public Achievement SetAchievementToSubjected(int managedId)
    {
        if (Global.IsInvalidValue(managedId))
            return null;

        AchievementType achievementType = GetAchievementType(managedId);
        List<Achievement> list;
        if (achievements.TryGetValue(achievementType, out list) == false)
        {
            list = new List<Achievement>();
            achievements[achievementType] = list;
        }

        Achievement achievement = list.Find(element => element.managedId == managedId);
        if (achievement == null)
        {
            achievement = new Achievement();
            achievement.managedId = managedId;
            // A tab's list stays in code order.
            int index = list.FindIndex(element => element.managedId > managedId);
            list.Insert(index < 0 ? list.Count : index, achievement);
        }

        achievement.isRewardable = true;
        return achievement;
    }

    /// <summary>
    /// Once per login, a lord signed in with a registered (not guest) account asks the server for
    /// the permanent account achievement.
    /// </summary>
    public void CheckAchievePermanentAccount()
    {
        if (isRequestedPermanentAccount)
            return;

        if (GameConfig.instance.isGuestMode)
            return;

        isRequestedPermanentAccount = NetworkManager.instance.SendReqAchievePermanentAccount();
    }
}
