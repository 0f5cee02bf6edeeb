/// <summary>
/// A row of the alchemy table (AlchemyTableManager): what dismantling equipment of one grade
/// yields. Looked up by equipGrade (value column 0); alchemyItemId is the item the points are
/// kept in.
/// </summary>
public class AlchemyTable
{
    public int equipGrade;
    public int alchemyItemId;
}
