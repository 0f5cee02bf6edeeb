using System;

/// <summary>
/// The rune table (Tables/RuneTableManager.json), by runeId (the rune's hex code as a number).
/// </summary>
public class RuneTableManager
{
    public static RuneTableManager instance = new RuneTableManager();

    public RuneTable[] data;

    public RuneTableManager()
    {
        data = GameTable.Load<RuneTable>("RuneTableManager");
    }

    public static RuneTable GetData(int runeId)
    {
        return Array.Find(instance.data, row => row.runeId == runeId);
    }
}
