/// <summary>
/// A row of the arena team list table (ArenaTeamListManager): in arena week `week`, the hero
/// creatureId01 and its partner creatureId02 (creature ids) go to battle as a pair. A week's rows
/// keep their table order.
/// </summary>
public class ArenaTeamList
{
    public int week;
    public int creatureId01 = Global.INVALID_VALUE;
    public int creatureId02 = Global.INVALID_VALUE;
}
