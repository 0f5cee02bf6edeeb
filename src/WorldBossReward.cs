/// <summary>
/// A row of the world boss reward table: three reward columns, each a ServerResourceType with its
/// value (code) and rank.
/// </summary>
public class WorldBossReward
{
    public int reward1Type;
    public int reward1Value01;
    public int reward1Value02;
    public int reward2Type;
    public int reward2Value01;
    public int reward2Value02;
    public int reward3Type;
    public int reward3Value01;
    public int reward3Value02;
}
