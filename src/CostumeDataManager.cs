using System;

/// <summary>
/// The costume table (Tables/CostumeDataManager.json). Costume ids are decimal numbers (the
/// server's costume_code).
/// </summary>
public class CostumeDataManager
{
    public static CostumeDataManager instance = new CostumeDataManager();

    public CostumeData[] data;

    public CostumeDataManager()
    {
        data = GameTable.Load<CostumeData>("CostumeDataManager");
    }

    /// <summary>
    /// The first row whose column at valueIndex (0: costumeId) holds value; null when none does.
    /// </summary>
    public static CostumeData GetDataWithValue(int valueIndex, object value)
    {
        return GameTable.FindWithValue(instance.data, valueIndex, value);
    }

    /// <summary>
    /// The costume a costume shop product sells: the product's itemId is the costume's id. Null
    /// when no costume has it.
    /// </summary>
    public CostumeData GetCoustmeDataAtShopItemID(int shopItemId)
    {
        return Array.Find(data, row => row.costumeId == shopItemId);
    }
}
