/// <summary>
/// A row of the first clear reward table (FirstRewardDataManager), by dungeon. resourceType is
/// the kind of reward (18: genes of a hero), id what is given and resourceCount how many.
/// </summary>
public class FirstRewardData
{
    public int dgId;
    public int resourceType;
    public int id;
    public int resourceCount;
}
