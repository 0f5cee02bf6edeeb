using System;

/// <summary>
/// The arena league table (Tables/ArenaLeagueDataManager.json), by league.
/// </summary>
public class ArenaLeagueDataManager
{
    public static ArenaLeagueDataManager instance = new ArenaLeagueDataManager();

    public ArenaLeagueData[] data;

    public ArenaLeagueDataManager()
    {
        data = GameTable.Load<ArenaLeagueData>("ArenaLeagueDataManager");
    }

    /// <summary>
    /// The row of a league; null for a league the table lacks (-1: no league yet).
    /// </summary>
    public static ArenaLeagueData GetData(int league)
    {
        return Array.Find(instance.data, row => row.league == league);
    }
}
