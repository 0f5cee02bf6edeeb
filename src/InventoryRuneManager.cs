using System.Collections.Generic;

/// <summary>
/// The runes: the player's own, or while visiting the visited lord's (InventoryManagerBase).
/// GetItem takes a list index (int) or an instance id (long).
/// </summary>
public class InventoryRuneManager : InventoryManagerBase<InventoryRuneData>
{
    public static InventoryRuneManager instance = new InventoryRuneManager();

    /// <summary>
    /// Runes obtained since the equipment menu last opened, and the list it made then, whose
    /// runes it marks as new.
    /// </summary>
    private List<long> newOptainSaved = new List<long>();
    public List<long> newOptainList = new List<long>();

    /// <summary>
    /// The runes fitted to a hero.
    /// </summary>
    public List<InventoryRuneData> usedItems
    {
        get { return items.FindAll(item => item.isWeared()); }
    }

    public InventoryRuneData GetItem(int index)
    {
        return GetItemAtIndex(index);
    }

    public InventoryRuneData GetItem(long instanceId)
    {
        return GetItemAtInstanceId(instanceId);
    }

    /// <summary>
    /// Takes the server's values: the held rune is updated in place, or a new one added.
    /// </summary>
    public InventoryRuneData UpdateItem(RuneInfo info)
    {
        if (info == null)
            return null;

        InventoryRuneData rune = GetItem(info.rune_idx);
        if (rune == null)
        {
            rune = new InventoryRuneData(info);
            AddItem(rune);
        }
        else
        {
            rune.UpdateData(info);
        }
        return rune;
    }

    /// <summary>
    /// Takes the rune out, off the hero it is fitted to first; returns it, null when not held.
    /// </summary>
    public override InventoryRuneData RemoveItem(long instanceId)
    {
        InventoryRuneData rune = GetItem(instanceId);
        if (rune == null)
            return null;

        if (rune.isWeared())
        {
            InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(rune.creatureInstanceID);
            if (creature != null)
                creature.UnSetRune(rune.instanceId);
        }

        newOptainSaved.Remove(instanceId);
        return base.RemoveItem(instanceId);
    }

    /// <summary>
    /// Marks the rune new until the equipment menu has shown it; the menu shows the notice.
    /// </summary>
    public void SaveNewRuneOptain(long instanceId)
    {
        if (newOptainSaved.Contains(instanceId) == false)
            newOptainSaved.Add(instanceId);

        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewEquipment, true);
    }

    /// <summary>
    /// Called as the equipment menu opens: the runes obtained since it last opened become its
    /// new ones, and the next opening starts afresh.
    /// </summary>
    public void MakeNewOptainList()
    {
        newOptainList = new List<long>(newOptainSaved);
        newOptainSaved.Clear();
    }
}
