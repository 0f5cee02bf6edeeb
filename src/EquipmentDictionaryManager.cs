using System;
using System.Collections.Generic;

/// <summary>
/// The equipment dictionary: every piece of equipment the lord has ever had, as the server's book
/// entries (book_idx, equip_code). The entries are kept on the device (ES2, per lord) so that the
/// dictionary opens without asking for all of them; SendVerification asks the server whether the
/// kept ones are complete.
/// </summary>
public class EquipmentDictionaryManager
{
    public static EquipmentDictionaryManager instance = new EquipmentDictionaryManager();

    /// <summary>
    /// The book entries, by book_idx: the equipment id each one unlocked.
    /// </summary>
    public SortedDictionary<long, int> equipBooks = new SortedDictionary<long, int>();

    /// <summary>
    /// Adds a book entry (equip_code is the equipment's hex code); an entry already held is kept
    /// as it is.
    /// </summary>
    public void AddEquipmentDataID(string equip_code, long book_idx)
    {
        if (string.IsNullOrEmpty(equip_code) || equipBooks.ContainsKey(book_idx))
        {
            return;
        }
        equipBooks.Add(book_idx, DataFunc.ConvertHexU32(equip_code));
    }

    /// <summary>
    /// Whether the lord has had this equipment.
    /// </summary>
    private bool IsContain(int equipId)
    {
        return equipBooks.ContainsValue(equipId);
    }

    /// <summary>
    /// Whether the lord has had this equipment at any quality: a held equipment counts when its
    /// table row differs from equipId's only in id and quality.
    /// </summary>
    public bool IsContainWithoutQuality(int equipId)
    {
        if (IsContain(equipId))
        {
            return true;
        }

        EquipTable target = EquipTableManager.GetData(equipId);
        if (target == null)
        {
            return false;
        }

        foreach (int heldId in equipBooks.Values)
        {
            EquipTable held = EquipTableManager.GetData(heldId);
            if (held != null
                && held.equipKind == target.equipKind
                && held.equipType == target.equipType
                && held.equipCategory == target.equipCategory
                && held.equipGrade == target.equipGrade
                && held.secretegrade == target.secretegrade
                && held.setgroupid == target.setgroupid
                && held.magicequip == target.magicequip)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the entries on the device.
    /// </summary>
    public void SaveEquipmentDictionary()
    {
        List<EquipBook> books = new List<EquipBook>();
        foreach (KeyValuePair<long, int> entry in equipBooks)
        {
            EquipBook book = new EquipBook();
            book.book_idx = entry.Key;
            book.equip_code = entry.Value.ToString("X");
            books.Add(book);
        }
        ES2.Save(UtilFunc.JsonSerialize(books), GetSaveFilePath());
    }

    /// <summary>
    /// Takes the entries kept on the device for the lord, in place of those held; none kept (or
    /// unreadable) leaves the dictionary empty.
    /// </summary>
    public void LoadEquipmentDictionary()
    {
        equipBooks.Clear();
        string path = GetSaveFilePath();
        if (ES2.Exists(path) == false)
        {
            return;
        }

        List<EquipBook> books;
        try
        {
            books = UtilFunc.JsonDeserialize<List<EquipBook>>(ES2.Load<string>(path));
        }
        catch (Exception)
        {
            return;
        }

        if (books == null)
        {
            return;
        }
        foreach (EquipBook book in books)
        {
            if (book != null)
            {
                AddEquipmentDataID(book.equip_code, book.book_idx);
            }
        }
    }

    /// <summary>
    /// Asks the server whether the entries held are complete, by the first and last book_idx and
    /// how many there are (-1, -1, 0 when none); its reply brings what is missing.
    /// </summary>
    public bool SendVerification()
    {
        long first = -1;
        long last = -1;
        foreach (long bookIdx in equipBooks.Keys)
        {
            if (first < 0)
            {
                first = bookIdx;
            }
            last = bookIdx;
        }
        return NetworkManager.instance.SendEquipmentDictionaryVerification(first, last, equipBooks.Count);
    }

    private static string GetSaveFilePath()
    {
        return UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "equipmentdictionary_" + LordUserManager.instance.lordData.lordID);
    }
}
