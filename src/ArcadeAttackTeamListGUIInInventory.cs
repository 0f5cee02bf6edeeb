/// <summary>
/// The team edited in the arcade (arena dungeon) team window: always a pair team, each pair a hero
/// and its partner from this week's arena list, in slots 2n and 2n + 1, whatever kind the window
/// was opened for. Saving keeps it as the arena list does.
/// </summary>
public class ArcadeAttackTeamListGUIInInventory : ArenaAttackTeamListGUIInInventory
{
    protected override bool isPairTeam
    {
        get { return true; }
    }
}
