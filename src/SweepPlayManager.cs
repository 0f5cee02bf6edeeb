using System.Collections.Generic;

/// <summary>
/// A dungeon sweep under way (isSweeping from when the sweep is asked for until its result is
/// applied) and what the last finished sweep gave, for its result screen.
/// </summary>
public class SweepPlayManager
{
    public static SweepPlayManager instance = new SweepPlayManager();

    public bool isSweeping;

    /// <summary>
    /// Sweeps finished since the game started.
    /// </summary>
    public int completeCount;

    // What the last finished sweep gave.
    public int rewardGold;
    public int rewardLordExp;
    public int rewardEventCoin;
    public List<ScoreGradeReward> rewards = new List<ScoreGradeReward>();
    public List<ScoreGradeReward> coocooBoxRewards = new List<ScoreGradeReward>();

    /// <summary>
    /// The sweep's result was applied: its gains are kept (the lists copied, as the server reward
    /// is emptied before the next run) and the sweep is over.
    /// </summary>
    public void OnSweepComplete(DungeonServerReward reward)
    {
        rewards.Clear();
        coocooBoxRewards.Clear();

        if (reward != null)
        {
            rewardGold = reward.gold;
            rewardLordExp = reward.lordExp;
            rewardEventCoin = reward.rewardEventCoin;
            rewards.AddRange(reward.scoreGradeRewards);
            coocooBoxRewards.AddRange(reward.coocooBoxRewardList);
        }
        else
        {
            rewardGold = 0;
            rewardLordExp = 0;
            rewardEventCoin = 0;
        }

        completeCount++;
        isSweeping = false;
    }
}
