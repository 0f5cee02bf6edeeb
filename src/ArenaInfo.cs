/// <summary>
/// The player's arena standing for one week as the server sends it: league is the arena league
/// id (invalid when not placed), win_count the wins of that week.
/// </summary>
public class ArenaInfo
{
    public int league = -1;
    public int win_count;
}
