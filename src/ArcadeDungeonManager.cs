/// <summary>
/// The arena (arcade dungeon): the player's arena team, and the player's standing this week and
/// in the week last rewarded.
/// </summary>
public class ArcadeDungeonManager
{
    public static ArcadeDungeonManager instance = new ArcadeDungeonManager();

    public ArcadeDungeonTeamManager myArcadeTeam = new ArcadeDungeonTeamManager();

    /// <summary>
    /// This week's standing; null until the server sent it.
    /// </summary>
    public ArenaInfo MyArenaInfo;

    /// <summary>
    /// The standing of the week last rewarded; null when there is none to show.
    /// </summary>
    public ArenaInfo LastArenaInfo;

    /// <summary>
    /// A league's name from the arena league table; empty for no league or one the table lacks.
    /// </summary>
    public string GetLeagueName(int league)
    {
        if (Global.IsInvalidValue(league))
            return string.Empty;

        ArenaLeagueData data = ArenaLeagueDataManager.GetData(league);
        return data != null && data.legueTitle != null ? data.legueTitle : string.Empty;
    }
}
