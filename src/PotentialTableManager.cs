using System;

/// <summary>
/// The potential option table (Tables/PotentialTableManager.json), by potentialId (pt_code).
/// </summary>
public class PotentialTableManager
{
    public static PotentialTableManager instance = new PotentialTableManager();

    public PotentialTable[] data;

    public PotentialTableManager()
    {
        data = GameTable.Load<PotentialTable>("PotentialTableManager");
    }

    /// <summary>
    /// The option of a pt_code; null for an empty slot (-1) or a code the table lacks.
    /// </summary>
    public static PotentialTable GetData(int potentialId)
    {
        return Array.Find(instance.data, row => row.potentialId == potentialId);
    }
}
