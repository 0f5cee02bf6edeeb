using System;

/// <summary>
/// The equipment select table (Tables/EquipSelectDataManager.json): rewards that let the player
/// pick one piece of a list, by equipListId (the list id in hex form, as the shop and reward
/// tables give it through DataFunc.ConvertDecToHex).
/// </summary>
public class EquipSelectDataManager
{
    public static EquipSelectDataManager instance = new EquipSelectDataManager();

    public EquipSelectData[] data;

    public EquipSelectDataManager()
    {
        data = GameTable.Load<EquipSelectData>("EquipSelectDataManager");
    }

    /// <summary>
    /// The select reward of a list id in hex form; null when the table has none.
    /// </summary>
    public EquipSelectData GetEquipSelectData(int equipListId)
    {
        return Array.Find(data, row => row.equipListId == equipListId);
    }
}
