/// <summary>
/// Genes of one hero (GeneDataManager): haveCount collected so far, needCount needed to get the
/// hero (creatureId).
/// </summary>
public class GeneData
{
    public int geneID;
    public int creatureId;
    public int haveCount;
    public int needCount;
}
