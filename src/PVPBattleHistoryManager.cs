using System.Collections.Generic;

/// <summary>
/// The PVP battle history: every match received (histories, newest first after Sort), and the
/// matches of one season split by the player's side (CategorizeDataByType).
/// </summary>
public class PVPBattleHistoryManager
{
    public static PVPBattleHistoryManager instance = new PVPBattleHistoryManager();

    public List<PVPBattleHistoryInfo> histories = new List<PVPBattleHistoryInfo>();

    /// <summary>
    /// The season the split lists were made for; attackHistories holds the matches the player
    /// started, defenseHistories those where the player's defence team was attacked. Both keep
    /// the order of histories.
    /// </summary>
    public int categorizedSeason = Global.INVALID_VALUE;
    public List<PVPBattleHistoryInfo> attackHistories = new List<PVPBattleHistoryInfo>();
    public List<PVPBattleHistoryInfo> defenseHistories = new List<PVPBattleHistoryInfo>();

    public void Clear()
    {
        histories.Clear();
        attackHistories.Clear();
        defenseHistories.Clear();
        categorizedSeason = Global.INVALID_VALUE;
    }

    public void AddBattleHistoryInfo(PVPBattleHistoryInfo historyInfo)
    {
        if (historyInfo != null)
            histories.Add(historyInfo);
    }

    /// <summary>
    /// Newest match first.
    /// </summary>
    public void Sort()
    {
        histories.Sort((x, y) => y.matchingDate.CompareTo(x.matchingDate));
    }

    /// <summary>
    /// Splits the matches of the season (a match's weekCount is the season it was played in) by
    /// side. A season not known yet (0 or -1: no rank info received) takes every match.
    /// </summary>
    public void CategorizeDataByType(int season)
    {
        categorizedSeason = season;
        attackHistories.Clear();
        defenseHistories.Clear();

        foreach (PVPBattleHistoryInfo history in histories)
        {
            if (season > 0 && history.weekCount != season)
                continue;

            if (history.isAttack)
                attackHistories.Add(history);
            else
                defenseHistories.Add(history);
        }
    }
}
