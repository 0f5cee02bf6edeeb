/// <summary>
/// The player's attack teams for the dungeons: five teams of five heroes, as the server keeps
/// them (GET_ATTACK_TEAM / SET_ATTACK_TEAM), their names, and the team in use
/// (playedTeamIndex, the server's active slot). While the GUI visits another lord, the teams
/// answer with that lord's, which a visit loads after ClearVisitCache.
/// </summary>
public class AttackTeamManager : TeamManager
{
    public static AttackTeamManager instance = new AttackTeamManager();

    public const int TeamCount = 5;
    public const int TeamMemberCount = 5;

    /// <summary>
    /// "-1" is the name of a team that has none.
    /// </summary>
    public const string NoTeamName = "-1";

    /// <summary>
    /// Names of the player's teams by team index.
    /// </summary>
    public string[] teamNames = new string[TeamCount];

    public AttackTeamManager()
        : base(TeamCount, TeamMemberCount, TeamMemberCount)
    {
        for (int i = 0; i < teamNames.Length; i++)
            teamNames[i] = NoTeamName;
    }

    protected override bool isVisitable
    {
        get { return true; }
    }

    public void SetTeamName(int teamIndex, string teamName)
    {
        if (teamIndex < 0 || teamIndex >= teamNames.Length)
            return;
        teamNames[teamIndex] = teamName ?? NoTeamName;
    }

    /// <summary>
    /// Combat power of the team in use, sent with the dungeon start requests.
    /// </summary>
    public int GetTeamCombatPower()
    {
        return GetTeamCP();
    }

    /// <summary>
    /// After the hero changed (a rebirth), its combat power is worked out again and, when it is in
    /// one of the teams, the team listeners are told so that they show the new stats.
    /// </summary>
    public void ReCreateMember(long instanceId)
    {
        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(instanceId);
        if (creature == null)
            return;

        creature.UpdateDynamicData();

        if (IsMember(instanceId))
            EventGenerator.instance.UpdateAttackTeam();
    }
}
