using System.Collections.Generic;

/// <summary>
/// Repeat play: the same dungeon played again and again until stopped. Each won run adds one
/// clear, the dungeon's stamina cost and its rewards to the totals shown when the repeat ends.
/// </summary>
public class RepeatPlayManager
{
    public static RepeatPlayManager instance = new RepeatPlayManager();

    public bool isRepeating;

    public int clearCount;
    public int accmulateCostStamina;

    // Totals of the runs so far.
    public int accmulateGold;
    public int accmulateLordExp;
    public int accmulateJewelry;
    public int accmulateEventCoin;

    /// <summary>
    /// Every reward of the runs so far, one entry per kind and code with the counts added up.
    /// </summary>
    public List<ScoreGradeReward> accmulateRewards = new List<ScoreGradeReward>();

    /// <summary>
    /// Why the last repeat stopped.
    /// </summary>
    public RepeatPlayStopReason stopReason;

    /// <summary>
    /// A repeat begins: the totals of the last one are dropped.
    /// </summary>
    public void StartRepeat()
    {
        clearCount = 0;
        accmulateCostStamina = 0;
        accmulateGold = 0;
        accmulateLordExp = 0;
        accmulateJewelry = 0;
        accmulateEventCoin = 0;
        accmulateRewards.Clear();
        isRepeating = true;
    }

    /// <summary>
    /// Adds one run's rewards to the totals: lord gains add up, and drops and coocoo boxes merge
    /// with an entry of the same kind and code (the count added) or are listed as new.
    /// </summary>
    public void AddReward(DungeonServerReward reward)
    {
        if (reward == null)
            return;

        accmulateGold += reward.gold;
        accmulateLordExp += reward.lordExp;
        accmulateJewelry += reward.jewelry;
        accmulateEventCoin += reward.rewardEventCoin;

        foreach (ScoreGradeReward item in reward.scoreGradeRewards)
            MergeReward(item);

        if (reward.coocooBoxReward != null)
            MergeReward(reward.coocooBoxReward);

        foreach (ScoreGradeReward item in reward.coocooBoxRewardList)
            MergeReward(item);
    }

    /// <summary>
    /// The repeat ends; the totals stay for its summary until the next StartRepeat.
    /// </summary>
    public void StopRepeat(RepeatPlayStopReason reason)
    {
        if (isRepeating == false)
            return;

        isRepeating = false;
        stopReason = reason;
    }

    private void MergeReward(ScoreGradeReward item)
    {
        if (item == null)
            return;

        ScoreGradeReward held = accmulateRewards.Find(r => r.serverResourceType == item.serverResourceType && r.code == item.code);
        if (held != null)
        {
            held.count += item.count;
            return;
        }

        RewardObject copy = new RewardObject();
        copy.reward_type = item.serverResourceType;
        copy.code = item.code;
        copy.count = item.count;
        copy.level = item.level;
        accmulateRewards.Add(new ScoreGradeReward(copy));
    }
}
