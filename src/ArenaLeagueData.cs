/// <summary>
/// A row of the arena league table (ArenaLeagueDataManager): name and icon sprite of a league.
/// </summary>
public class ArenaLeagueData
{
    public int league;
    public string legueTitle;
    public string leagueIcon;
}
