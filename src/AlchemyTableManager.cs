/// <summary>
/// The alchemy table (Tables/AlchemyTableManager.json): what dismantling equipment of a grade gives.
/// </summary>
public class AlchemyTableManager
{
    public static AlchemyTableManager instance = new AlchemyTableManager();

    public AlchemyTable[] data;

    public AlchemyTableManager()
    {
        data = GameTable.Load<AlchemyTable>("AlchemyTableManager");
    }

    /// <summary>
    /// The first row whose column at valueIndex (0: equipGrade) holds value; null when none does.
    /// </summary>
    public static AlchemyTable GetDataWithValue(int valueIndex, object value)
    {
        return GameTable.FindWithValue(instance.data, valueIndex, value);
    }
}
