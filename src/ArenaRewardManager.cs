using System;
using System.Collections.Generic;

/// <summary>
/// The arena reward table (Tables/ArenaRewardManager.json): the reward of each league, by reward
/// tab. Leagues are numbered from the lowest up (ArenaLeagueData).
/// </summary>
public class ArenaRewardManager
{
    public static ArenaRewardManager instance = new ArenaRewardManager();

    public ArenaReward[] data;

    public ArenaRewardManager()
    {
        data = GameTable.Load<ArenaReward>("ArenaRewardManager");
    }

    /// <summary>
    /// The reward of the league; null when the tab has none for it.
    /// </summary>
    public static ArenaReward GetReward(ArcadeRewardTabType tabType, int league)
    {
        return Array.Find(instance.data, row => row.tabType == (int)tabType && row.league == league);
    }

    /// <summary>
    /// Everything reaching the league earns: the rewards of every league of the tab from the
    /// lowest up to it, lowest first. Empty for an invalid league.
    /// </summary>
    public static List<ArenaReward> GetAccumulatedReward(ArcadeRewardTabType tabType, int league)
    {
        List<ArenaReward> rewards = new List<ArenaReward>();
        if (Global.IsInvalidValue(league))
            return rewards;

        foreach (ArenaReward row in instance.data)
        {
            if (row.tabType == (int)tabType && Global.IsValidValue(row.league) && row.league <= league)
                rewards.Add(row);
        }
        rewards.Sort((x, y) => x.league.CompareTo(y.league));
        return rewards;
    }
}
