/// <summary>
/// The arena (arcade dungeon) team: heroes go in pairs, a hero and the partner the arena team list
/// gives it, so slot 2n holds a pair's first hero and slot 2n+1 its partner.
/// </summary>
public class ArcadeDungeonTeamManager : TeamManager
{
    /// <summary>
    /// Pairs in an arena team.
    /// </summary>
    public const int TeamPairCount = 3;

    public ArcadeDungeonTeamManager()
        : base(1, TeamPairCount * 2, TeamPairCount * 2)
    {
    }

    /// <summary>
    /// How many pairs the team holds at most.
    /// </summary>
    public int MaxTeamPairCount
    {
        get { return maxTeamMemberCount / 2; }
    }
}
