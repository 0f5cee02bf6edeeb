/// <summary>
/// The soul gear table (Tables/SoulGearTableManager.json), by soulGearId (the gear's hex code as a
/// number).
/// </summary>
public class SoulGearTableManager
{
    public static SoulGearTableManager instance = new SoulGearTableManager();

    public SoulGearTable[] data;

    public SoulGearTableManager()
    {
        data = GameTable.Load<SoulGearTable>("SoulGearTableManager");
    }

    /// <summary>
    /// The first row whose column at valueIndex (0: soulGearId) holds value; null when none does.
    /// </summary>
    public static SoulGearTable GetDataWithValue(int valueIndex, object value)
    {
        return GameTable.FindWithValue(instance.data, valueIndex, value);
    }
}
