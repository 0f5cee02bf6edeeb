using System.Collections.Generic;

/// <summary>
/// The costumes: the player's own, or while visiting the visited lord's (InventoryManagerBase).
/// A costume's creatureInstanceID is the hero wearing it, 0 for the lord, -1 for nobody.
/// </summary>
public class InventoryCostumeManager : InventoryManagerBase<InventoryCostumeData>
{
    public static InventoryCostumeManager instance = new InventoryCostumeManager();

    /// <summary>
    /// The costumes as the costume lists show them (UpdateGUIList): by the hero they are made
    /// for, then by costume id.
    /// </summary>
    public List<InventoryCostumeData> guiItems = new List<InventoryCostumeData>();

    public InventoryCostumeData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held costume is updated in place (who wears it included), or
    /// a new one added.
    /// </summary>
    public InventoryCostumeData UpdateItem(CostumeInfo info)
    {
        if (info == null)
            return null;

        InventoryCostumeData costume = GetItem(info.costume_idx);
        if (costume == null)
        {
            costume = new InventoryCostumeData(info);
            AddItem(costume);
        }
        else
        {
            costume.UpdateData(info);
        }
        return costume;
    }

    /// <summary>
    /// Rebuilds guiItems after costumes were added.
    /// </summary>
    public void UpdateGUIList()
    {
        guiItems = new List<InventoryCostumeData>(items);
        guiItems.Sort((a, b) =>
        {
            int aCreature = a.data != null ? a.data.creatureId : int.MaxValue;
            int bCreature = b.data != null ? b.data.creatureId : int.MaxValue;
            int result = aCreature.CompareTo(bCreature);
            return result != 0 ? result : a.dataId.CompareTo(b.dataId);
        });
    }
}
