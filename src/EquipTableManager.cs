using System;

/// <summary>
/// The equipment table (Tables/EquipTableManager.json), by equipId (the equipment's hex code as a
/// number).
/// </summary>
public class EquipTableManager
{
    public static EquipTableManager instance = new EquipTableManager();

    public EquipTable[] data;

    public EquipTableManager()
    {
        data = GameTable.Load<EquipTable>("EquipTableManager");
    }

    public static EquipTable GetData(int equipId)
    {
        return Array.Find(instance.data, row => row.equipId == equipId);
    }
}
