/// <summary>
/// A row of the monster table; the monster's name and look come from its creature data.
/// </summary>
public class MonsterData
{
    public int monsterId;
    public int creatureid;
}
